/*
 * Converts the placement data held by three scene objects, TeamPosition, EnemyPosition and
 * CameraPosition, each carrying a PositionTeam, to and from one space-separated string. Serialize
 * writes a version, the three set counts, then for every set five positions and five rotations as
 * x y z triples, plus one integer FOV for each camera set. Deserialize reads the same order back
 * with one running index. It either overwrites every slot or, in merge mode, fills only slots that
 * read as zero. Reader and writer must keep exactly the same field order, since nothing in the
 * string marks where a section starts.
 */
using UnityEngine;

public class LoadPositionData : MonoBehaviour
{
    enum ToolType
    {
        none,
        load,
        save,
        merge,
    }

    /// <summary>
    /// Number of sets per object. Serialize writes these and Deserialize replaces them from the
    /// string; each set has five slots, matching PositionTeam's per-set count.
    /// </summary>
    int TeamPositionNumber      = 39;
    int EnemyPositionNumber     = 39;
    int CameraPositionNumber    = 49;

    /// <summary>
    /// In merge mode Deserialize keeps existing non-zero values.
    /// </summary>
    ToolType nowtooltype        = ToolType.none;

    private GameObject PositionTeam;
    private GameObject PositionEnemy;
    private GameObject positionCameraObj;

	// Use this for initialization
	void Start ()
	{
        SetObjs();
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Objects are looked up by name in the loaded scene; Find returns null for a missing name, and
    /// the later GetComponent calls on it would then throw.
    /// </summary>
    void SetObjs()
    {
        PositionTeam      = GameObject.Find("TeamPosition");
        PositionEnemy     = GameObject.Find("EnemyPosition");
        positionCameraObj = GameObject.Find("CameraPosition");
    }

    /// <summary>
    /// With the default counts of 39, 39 and 49 the string has 4 header tokens, 30 floats per set
    /// (5 positions and 5 rotations of 3 each), and one extra FOV per camera set. That makes 4 +
    /// 39*30 + 39*30 + 49*31 = 3863 tokens, each followed by a space.
    /// </summary>
    public string   Serialize()
    {
        // Written as the first token; Deserialize parses it and discards the value.
        int version = 1;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        sb.Append(version);
        sb.Append(' ');

        sb.Append(TeamPositionNumber);
        sb.Append(' ');
        sb.Append(EnemyPositionNumber);
        sb.Append(' ');
        sb.Append(CameraPositionNumber);
        sb.Append(' ');

        for (int i = 0; i < TeamPositionNumber; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {

                // Floats are appended with the current culture, the same culture float.Parse uses
                // when reading back. GetPosition returns zero past the end of PositionList, so a
                // short list is written as zeros.
                sb.Append(PositionTeam.GetComponent<PositionTeam>().GetPosition(i, j).x);
                sb.Append(' ');
                sb.Append(PositionTeam.GetComponent<PositionTeam>().GetPosition(i, j).y);
                sb.Append(' ');
                sb.Append(PositionTeam.GetComponent<PositionTeam>().GetPosition(i, j).z);
                sb.Append(' ');

            }
            for (int j = 0; j < 5; ++j)
            {
                // GetRotation does no bounds check, so RotationList must hold at least count*5
                // entries.
                sb.Append(PositionTeam.GetComponent<PositionTeam>().GetRotation(i, j).x);
                sb.Append(' ');
                sb.Append(PositionTeam.GetComponent<PositionTeam>().GetRotation(i, j).y);
                sb.Append(' ');
                sb.Append(PositionTeam.GetComponent<PositionTeam>().GetRotation(i, j).z);
                sb.Append(' ');
            }
        }

        for (int i = 0; i < EnemyPositionNumber; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {

                sb.Append(PositionEnemy.GetComponent<PositionTeam>().GetPosition(i, j).x);
                sb.Append(' ');
                sb.Append(PositionEnemy.GetComponent<PositionTeam>().GetPosition(i, j).y);
                sb.Append(' ');
                sb.Append(PositionEnemy.GetComponent<PositionTeam>().GetPosition(i, j).z);
                sb.Append(' ');

            }
            for (int j = 0; j < 5; ++j)
            {
                sb.Append(PositionEnemy.GetComponent<PositionTeam>().GetRotation(i, j).x);
                sb.Append(' ');
                sb.Append(PositionEnemy.GetComponent<PositionTeam>().GetRotation(i, j).y);
                sb.Append(' ');
                sb.Append(PositionEnemy.GetComponent<PositionTeam>().GetRotation(i, j).z);
                sb.Append(' ');
            }
        }

        for (int i = 0; i < CameraPositionNumber; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {

                sb.Append(positionCameraObj.GetComponent<PositionTeam>().GetPosition(i, j).x);
                sb.Append(' ');
                sb.Append(positionCameraObj.GetComponent<PositionTeam>().GetPosition(i, j).y);
                sb.Append(' ');
                sb.Append(positionCameraObj.GetComponent<PositionTeam>().GetPosition(i, j).z);
                sb.Append(' ');

            }
            for (int j = 0; j < 5; ++j)
            {
                sb.Append(positionCameraObj.GetComponent<PositionTeam>().GetRotation(i, j).x);
                sb.Append(' ');
                sb.Append(positionCameraObj.GetComponent<PositionTeam>().GetRotation(i, j).y);
                sb.Append(' ');
                sb.Append(positionCameraObj.GetComponent<PositionTeam>().GetRotation(i, j).z);
                sb.Append(' ');
            }

            // FOV is truncated to an integer, e.g. 45.7 is written as 45; GetFOV gives 0 for a set
            // outside FOVList.
            sb.Append((int)positionCameraObj.GetComponent<PositionTeam>().GetFOV(i));
            sb.Append(' ');
        }
        // The result ends with a trailing space.
        return sb.ToString();
    }

    /// <summary>
    /// Reads tokens in Serialize's order with one running index idx, refreshing the object lookups
    /// first so it also works before Start. The counts in the string replace the current ones, so
    /// later Serialize calls use the loaded sizes. Malformed numbers throw in int.Parse or
    /// float.Parse, and too few tokens throw IndexOutOfRangeException; values applied before the
    /// failure stay applied.
    /// </summary>
    public void Deserialize(string serializedString)
    {
        SetObjs();
        int idx = 0;
        // Splits on single spaces. Serialize's trailing space gives one empty last token that is
        // never read, but doubled spaces would give empty tokens that fail to parse.
        string[] splitData      = serializedString.Split(" ".ToCharArray());
        // Only checks that the version token is an integer; its value is not used.
        int.Parse(splitData[idx++]);

        TeamPositionNumber      = int.Parse(splitData[idx++]);
        EnemyPositionNumber     = int.Parse(splitData[idx++]);
        CameraPositionNumber    = int.Parse(splitData[idx++]);

        // Writes go through SetPosition and SetRotation, which index the arrays directly, so each
        // component's lists must already hold count*5 entries.
        for (int i = 0; i < TeamPositionNumber; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                Vector3 vec3;
                vec3      = new Vector3();
                vec3.x    = float.Parse(splitData[idx++]);
                vec3.y    = float.Parse(splitData[idx++]);
                vec3.z    = float.Parse(splitData[idx++]);

                // In merge mode a slot is filled only if its current value is exactly (0, 0, 0),
                // so existing placements win. The token is consumed either way, which keeps idx
                // aligned.
                if (nowtooltype == ToolType.merge)
                {
                    Vector3 checkvector = PositionTeam.GetComponent<PositionTeam>().GetPosition(i, j);

                    if (checkvector.x == 0 && checkvector.y == 0 && checkvector.z == 0)
                    {
                        PositionTeam.GetComponent<PositionTeam>().SetPosition(i, j, vec3);
                    }
                }
                else
                    PositionTeam.GetComponent<PositionTeam>().SetPosition(i, j, vec3);
            }
            for (int j = 0; j < 5; ++j)
            {
                Vector3 vec3;
                vec3      = new Vector3();
                vec3.x    = float.Parse(splitData[idx++]);
                vec3.y    = float.Parse(splitData[idx++]);
                vec3.z    = float.Parse(splitData[idx++]);

                if (nowtooltype == ToolType.merge)
                {
                    Vector3 checkvector = PositionTeam.GetComponent<PositionTeam>().GetRotation(i, j);

                    if (checkvector.x == 0 && checkvector.y == 0 && checkvector.z == 0)
                    {
                        PositionTeam.GetComponent<PositionTeam>().SetRotation(i, j, vec3);
                    }
                }
                else
                    PositionTeam.GetComponent<PositionTeam>().SetRotation(i, j, vec3);
            }
        }

        for (int i = 0; i < EnemyPositionNumber; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                Vector3 vec3;
                vec3      = new Vector3();
                vec3.x    = float.Parse(splitData[idx++]);
                vec3.y    = float.Parse(splitData[idx++]);
                vec3.z    = float.Parse(splitData[idx++]);

                if (nowtooltype == ToolType.merge)
                {
                    Vector3 checkvector = PositionEnemy.GetComponent<PositionTeam>().GetPosition(i, j);

                    if (checkvector.x == 0 && checkvector.y == 0 && checkvector.z == 0)
                    {
                        PositionEnemy.GetComponent<PositionTeam>().SetPosition(i, j, vec3);
                    }
                }
                else
                    PositionEnemy.GetComponent<PositionTeam>().SetPosition(i, j, vec3);
            }
            for (int j = 0; j < 5; ++j)
            {
                Vector3 vec3;
                vec3      = new Vector3();
                vec3.x    = float.Parse(splitData[idx++]);
                vec3.y    = float.Parse(splitData[idx++]);
                vec3.z    = float.Parse(splitData[idx++]);

                if (nowtooltype == ToolType.merge)
                {
                    Vector3 checkvector = PositionEnemy.GetComponent<PositionTeam>().GetRotation(i, j);

                    if (checkvector.x == 0 && checkvector.y == 0 && checkvector.z == 0)
                    {
                        PositionEnemy.GetComponent<PositionTeam>().SetRotation(i, j, vec3);
                    }
                }
                else
                    PositionEnemy.GetComponent<PositionTeam>().SetRotation(i, j, vec3);
            }
        }

        // Camera sets carry one extra FOV token after their rotations, parsed as an int.
        for (int i = 0; i < CameraPositionNumber; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                Vector3 vec3;
                vec3      = new Vector3();
                vec3.x    = float.Parse(splitData[idx++]);
                vec3.y    = float.Parse(splitData[idx++]);
                vec3.z    = float.Parse(splitData[idx++]);

                if (nowtooltype == ToolType.merge)
                {
                    Vector3 checkvector = positionCameraObj.GetComponent<PositionTeam>().GetPosition(i, j);

                    if (checkvector.x == 0 && checkvector.y == 0 && checkvector.z == 0)
                    {
                        positionCameraObj.GetComponent<PositionTeam>().SetPosition(i, j, vec3);
                    }
                }
                else
                    positionCameraObj.GetComponent<PositionTeam>().SetPosition(i, j, vec3);
            }
            for (int j = 0; j < 5; ++j)
            {
                Vector3 vec3;
                vec3      = new Vector3();
                vec3.x    = float.Parse(splitData[idx++]);
                vec3.y    = float.Parse(splitData[idx++]);
                vec3.z    = float.Parse(splitData[idx++]);

                if (nowtooltype == ToolType.merge)
                {
                    Vector3 checkvector = positionCameraObj.GetComponent<PositionTeam>().GetRotation(i, j);

                    if (checkvector.x == 0 && checkvector.y == 0 && checkvector.z == 0)
                    {
                        positionCameraObj.GetComponent<PositionTeam>().SetRotation(i, j, vec3);
                    }
                }
                else
                    positionCameraObj.GetComponent<PositionTeam>().SetRotation(i, j, vec3);
            }

            // Merge mode uses the same rule for FOV: only a current 0 is replaced, and otherwise
            // idx++ skips the token to keep later reads aligned.
            if (nowtooltype == ToolType.merge)
            {
                float temp = positionCameraObj.GetComponent<PositionTeam>().GetFOV(i);
                if (temp == 0)
                {
                    positionCameraObj.GetComponent<PositionTeam>().SetFOV(i, int.Parse(splitData[idx++]));
                }
                else
                    idx++;
            }
            else
                positionCameraObj.GetComponent<PositionTeam>().SetFOV(i, int.Parse(splitData[idx++]));
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
