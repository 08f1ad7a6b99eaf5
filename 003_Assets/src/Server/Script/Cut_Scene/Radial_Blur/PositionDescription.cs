/*
 * Holds free-text labels for team, enemy and camera placement sets in one array each, and
 * SetDescription writes a single label chosen by a type code.
 */
using UnityEngine;

public class PositionDescription : MonoBehaviour
{
    //팀의 이름들
    public string[] TeamPositionDescription;
    public string[] EnemyPositionDescription;
    public string[] CameraPositionDescription;
	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Type 0 writes the team array, 1 the enemy array and 2 the camera array; any other type
    /// changes nothing. The index must lie inside the chosen array, which is never resized here.
    /// </summary>
    public void SetDescription(int type, int index, string stringDes)
    {
        if (type == 0)
        {
            TeamPositionDescription[index] = stringDes;
        }
        else if (type == 1)
        {
            EnemyPositionDescription[index] = stringDes;
        }
        else if (type == 2)
        {
            CameraPositionDescription[index] = stringDes;
        }
    }
}
