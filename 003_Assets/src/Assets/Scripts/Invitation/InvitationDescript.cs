using UnityEngine;
using Game;
/// <summary>
/// Holds the labels that InvitationPress fills with a reward's title and description.
/// </summary>
public class InvitationDescript : MonoBehaviour {
	
	public UILabel title;
	public UILabel Descript;
	
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
