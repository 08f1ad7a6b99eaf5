/*
 * Has each assigned StringLoader show its string, in array order, skipping empty slots.
 */
using UnityEngine;

public class ObjectStringManager : MonoBehaviour 
{
	public StringLoader[] stringLoaders;

	// Use this for initialization
	void Start () 
    {
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void ShowStringContent()
    {
        for (int i = 0; i < stringLoaders.Length; ++i)
        {
			if (stringLoaders[i] != null)
            {
                stringLoaders[i].ShowString();
            }
        }
    }
}
