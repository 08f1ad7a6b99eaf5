/*
 * Forwards an NGUI click to reciveFunction on target through SendMessage, passing this GameObject;
 * with no target set, the message goes to this object, which is then kept as the target.
 */
using UnityEngine;

public class ItemSelectMessage : MonoBehaviour {

    public GameObject target;
    public string reciveFunction;

	// Use this for initialization
	void Start () {}
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnClick()
    {
        SendGameObjectMessage();
    }

    void SendGameObjectMessage()
    {
        if (target == null)
        {
            target = this.gameObject;
        }
        target.SendMessage(reciveFunction, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
