using UnityEngine;

/// <summary>
/// Empty component: it holds no state, and Start does nothing.
/// </summary>
public class RankUpResult : MonoBehaviour
{
	
	// Use this for initialization
	private void Start()
	{
	}
	
}
