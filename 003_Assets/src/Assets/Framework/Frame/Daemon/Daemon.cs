/*
 * Keeps a single persistent GameObject named "#Daemon" with one Daemon component. Instance reuses
 * an existing component or creates one on first access, and keeps it across scene loads. Once that
 * component is destroyed or the application quits, Instance returns null for the rest of the run.
 */
using UnityEngine;

public sealed class Daemon : MonoBehaviour
{
    private static Daemon instance;
    static public bool isQuitting = false;

    static public Daemon Instance
    {
        get
        {
            if (isQuitting)
            {
                return null;
            }

            if (instance == null)
            {
                instance = FindObjectOfType(typeof(Daemon)) as Daemon;

                if (instance)
                {
                    instance = (Daemon)instance;
                }
                else
                {
                    GameObject go = new GameObject("#Daemon");
                    instance = go.AddComponent<Daemon>();
                }

                DontDestroyOnLoad(instance.gameObject);

            }
            return instance;
        }
    }

    static private void Quit()
    {
        instance = null;
        isQuitting = true;
    }

    void OnDestroy()
    {
        Quit();
    }

    void OnApplicationQuit()
    {
        Quit();
    }
}
