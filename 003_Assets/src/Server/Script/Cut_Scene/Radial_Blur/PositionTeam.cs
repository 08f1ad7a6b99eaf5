/*
 * Stores placement data as flat arrays made of sets of five slots, where slot j of set i sits at
 * index i*5 + j, plus one FOV per set. LoadPositionData reads and writes it through the get and
 * set methods.
 */
using UnityEngine;

public class PositionTeam : MonoBehaviour
{
    private int TeamNumber;
    private int FarAttacker;
    private int NearAttacker;
    private int HeavyAttacker;

    //혹시 모를 5초과로 바꾸어야 하는 일이 생길 수 있으니 수치는 상수로 변경
    private const int TotalTeamMember = 5;

    //배치할 팀의 위치들
    public Vector3[] PositionList;
    //각 팀의 로테이션 값들
    public Vector3[] RotationList;
    //한세트당 FOV
    public float[] FOVList;
	// Use this for initialization
	void Start ()
    {
	    
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public Vector3 GetPosition(int iset,int iposition)
    {
        // Set 2, slot 3 gives index 13; an index past the end returns (0, 0, 0) instead of
        // throwing.
        int index = iset * TotalTeamMember + iposition;

        if(index >= PositionList.Length)
        {
            return new Vector3(0, 0, 0);
        }

        return PositionList[iset * TotalTeamMember + iposition];
    }

    /// <summary>
    /// Neither this getter nor the setters check bounds, so an index outside the array throws.
    /// </summary>
    public Vector3 GetRotation(int iset, int iposition)
    {
        return RotationList[iset * TotalTeamMember + iposition];
    }

    public float GetFOV(int iset)
    {
        // A set outside the array reads as 0, which LoadPositionData's merge mode treats as empty.
        return (iset >= 0 && iset < FOVList.Length) ? FOVList[iset] : 0;
    }

    public void SetPosition(int iset, int iposition, Vector3 PTransform)
    {
        PositionList[iset * TotalTeamMember + iposition] = PTransform;
    }

    public void SetRotation(int iset, int iposition, Vector3 PTransform)
    {
        RotationList[iset * TotalTeamMember + iposition ] = PTransform;
    }

    public void SetFOV(int iset, float PTransform)
    {
        FOVList[iset] = PTransform;
    }
    void CountNumber()
    {

    }

    void Classfication()
    {
        if(TeamNumber != TotalTeamMember)
        {
            
        }
        else
            return;
    }
    void PutOnScene()
    {

    }

    // Update is called once per frame
    void Update ()
	{
	
	}
}
