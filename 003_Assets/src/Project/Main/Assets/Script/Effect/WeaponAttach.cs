using UnityEngine;

public class WeaponAttach : MonoBehaviour
{
	/// <summary>
	/// Weapon object assigned in the Inspector.
	/// </summary>
	public GameObject m_Weapon;

	// Use this for initialization
	void Start ()
	{
	
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void AttachTo(Transform hand)
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
