/*
 * Sends a Unity message named by functionName to a target object, or to the target and its
 * descendants, with an argument chosen from eventParameter; SendMessage and Send both perform
 * this.
 */
using UnityEngine;

public class EventMessage : MonoBehaviour {

    public GameObject target;
    public string functionName;
    public string eventParameter;
    public bool includeChildren;
    int _parameterInt;
    string _parameterStr;

    void SendMessage()
    {
        Send();
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    void Send()
    {
        // Nothing is sent without a function name, and a null target falls back to this object.
        if (string.IsNullOrEmpty(functionName))
            return;

        if (target == null)
            target = gameObject;

        // The argument is chosen in this order: a null parameter sends this GameObject, text that
        // parses as an int sends the int, and anything else sends the string; e.g. "5" sends 5 and
        // "abc" sends "abc".
        bool result = int.TryParse(eventParameter, out _parameterInt);

        if (!result)
        {
            _parameterStr = eventParameter;
        }

        if (includeChildren)
        {
            // GetComponentsInChildren includes the target's own Transform, so the target receives
            // the message too; DontRequireReceiver avoids errors on objects without the method.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();

            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];

                if (eventParameter == null)
                    t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
                else if (result)
                    t.gameObject.SendMessage(functionName, _parameterInt, SendMessageOptions.DontRequireReceiver);
                else
                    t.gameObject.SendMessage(functionName, _parameterStr, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            if (eventParameter == null)
                target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            else if (result)
                target.gameObject.SendMessage(functionName, _parameterInt, SendMessageOptions.DontRequireReceiver);
            else
                target.gameObject.SendMessage(functionName, _parameterStr, SendMessageOptions.DontRequireReceiver);
        }
    }
}
