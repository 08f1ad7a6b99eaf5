/*
 * Component that only carries a public Jewel reference, assigned elsewhere.
 */
using UnityEngine;

public class JewelCollider : MonoBehaviour {

	public Jewel jewel;
}
