/*
 * Parents this object under ParentNode at Start, and ChangeParent later moves it under another
 * object while keeping ParentNode equal to the real parent.
 */
using UnityEngine;

public class CameraHelper : MonoBehaviour
{
    public GameObject ParentNode;

	// Use this for initialization
	void Start ()
	{
	    // ParentNode must be assigned before Start runs.
	    this.gameObject.transform.parent = ParentNode.transform;
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    // Update is called once per frame
    void Update ()
	{
	    
	}

    public void ChangeParent(GameObject ParentGameObject)
    {
        ParentNode                      = ParentGameObject;
        this.gameObject.transform.parent= ParentGameObject.transform;
    }

    void OrbitMove(float distance)
    {
        
    }
    void ZoomToFit()
    {

    }
}
