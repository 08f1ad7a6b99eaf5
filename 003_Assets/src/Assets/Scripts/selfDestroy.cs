/*
 * Kill destroys the GameObject this component is attached to.
 */
using UnityEngine;

public class selfDestroy : MonoBehaviour {
	   
	public void Kill(){
		Destroy (gameObject);
	}
}
