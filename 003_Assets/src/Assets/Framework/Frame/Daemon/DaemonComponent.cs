/*
 * Gives any MonoBehaviour type one shared, lazily created instance that lives as a component on
 * the Daemon object. Instance returns a cached or existing component, or else adds one. It returns
 * null once Daemon.Instance is gone, such as after quitting.
 */
using UnityEngine;

public abstract class Daemon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    protected Daemon()
    {
    }

    public static T Create()
    {
        return Daemon<T>.Instance;
    }

    public static T Instance
    {
        get
        {
            if (instance)
            {
                return instance;
            }

            if(!Daemon.Instance)
            {
                return null;
            }

            instance = Daemon.Instance.GetComponent<T>();

            if (instance)
            {
                return instance;
            }

            instance = Daemon.Instance.gameObject.AddComponent<T>();
            return instance;
        }
    }

    public static bool isQuitting
    {
        get
        {
            return Daemon.isQuitting;
        }
    }
}
