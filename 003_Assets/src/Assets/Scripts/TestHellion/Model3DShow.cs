/*
 * Lets touch input turn and zoom a character model built from card display data. Show3DModel
 * builds the model and must run before any touch, because Update acts on m_CharacterModel. Each
 * frame, Update collects the touches that have not ended or been canceled. One touch rotates the
 * model about its Y axis, and two or more touches change its scale by the pinch distance. The
 * CreatCharacter overloads differ only in where they read the equipment asset, model name and
 * motion ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class Model3DShow : MonoBehaviour
{
    //================ Resource Ref ====================//

    public GameObject modelPanel = null;
    public GameObject uiPanel = null;

    //================ Private Data ====================//

    private GameObject m_CharacterModel = null;
    /// <summary>
    /// Set from the count of live touches in each Update: one touch sets m_IsOneTouch, two or more
    /// set m_IsMultiTouch, and none clears both.
    /// </summary>
    private bool m_IsOneTouch = false;
    private bool m_IsMultiTouch = false;
    /// <summary>
    /// Touches still in progress this frame; ChangeScale reads its first two entries.
    /// </summary>
    private List<Touch> m_Touchs;

    //================ Test Setting ====================//

    public float basicBodySize = 3f;
    public float zoomMaxSize = 2f;

    #region Unity Function
    // Use this for initialization
    void Start()
    {
        m_Touchs = new List<Touch>();
    }
    
    // Update is called once per frame
    void Update()
    {
        m_Touchs.Clear();
        foreach (Touch t in Input.touches)
        {
            if (t.phase != TouchPhase.Canceled && t.phase != TouchPhase.Ended)
            {
                m_Touchs.Add(t);
            }
        }
        if (m_Touchs.Count > 1)
        {
            m_IsMultiTouch = true;
            m_IsOneTouch = false;
        }
        else if (m_Touchs.Count == 1)
        {
            m_IsOneTouch = true;
            m_IsMultiTouch = false;
        }
        else 
        {
            m_IsMultiTouch = false;
            m_IsOneTouch = false;
        }


         if(m_IsOneTouch)
         {
             // A default Touch has a zero deltaPosition, so when no touch moved this frame the
             // rotation is unchanged.
             Touch oneTouch = new Touch();
            foreach (Touch touch in Input.touches)
            {
                // The last moving touch in Input.touches is the one that counts.
                if (touch.phase == TouchPhase.Moved && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                {
                    oneTouch = touch;
                }
            }
            ChangeRotation(oneTouch.deltaPosition);
         }

        if (m_IsMultiTouch)
        {
            Touch multiTouch = new Touch();
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Moved && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                {
                    multiTouch = touch;
                }
            }
            ChangeScale(multiTouch.deltaPosition);
        }
        
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    void OnDrag(Vector2 delta)
    {
    }
    #endregion

    private void ChangeRotation(Vector2 delta)
    {
        // The vertical drag in pixels becomes yaw in degrees: a deltaPosition.y of 5 turns the
        // model 5 degrees about its local Y axis.
        m_CharacterModel.transform.localRotation = m_CharacterModel.transform.localRotation * Quaternion.Euler(0f, delta.y, 0f);
    }

    private void ChangeScale(Vector2 delta)
    {

        // The step size is the length of the moving finger's delta, added equally to every axis.
        float magnetSqr = delta.magnitude;
        // fingers moving together zoom out
        if ((m_Touchs[0].position - m_Touchs[1].position).sqrMagnitude < ((m_Touchs[0].position - m_Touchs[0].deltaPosition) - (m_Touchs[1].position - m_Touchs[1].deltaPosition)).sqrMagnitude)
        {
            magnetSqr = -magnetSqr;
        }
        // Example: scale (3,3,3) and a delta of length 0.5 give (3.5,3.5,3.5) when spreading and
        // (2.5,2.5,2.5) when pinching.
        m_CharacterModel.transform.localScale = new Vector3(m_CharacterModel.transform.localScale.x + magnetSqr, m_CharacterModel.transform.localScale.y + magnetSqr, m_CharacterModel.transform.localScale.z + magnetSqr);
    }

    public void Show3DModel(Card card)
    {
        m_CharacterModel = CreatCharacter(card);
        ShowDefaultAnimation();
    }

    private void ShowDefaultAnimation()
    {
        PlayCharacterAnimation("sp_sw_bwait_000");
    }

    /// <summary>
    /// Instantiates the equipment asset and keeps the loader's own part names when the model name
    /// is "0". It then takes the motion ID's pose from every pose table type, in table order, as
    /// the loader's STakeNames and loads. A motion ID missing from any pose type makes the
    /// dictionary lookup throw KeyNotFoundException.
    /// </summary>
    private GameObject CreatCharacter(Card card)
    {
        GameObject character = (GameObject)GameObject.Instantiate(AssetModel.Instance.GetAsset(card.Info.m_DisplayData.m_EquipmentName));
        CharacterLoader loader = character.GetComponent<CharacterLoader>();

        if (card.Info.m_DisplayData.m_ModelName != "0")
        {
            loader.partNames = new string[1];
            loader.partNames[0] = card.Info.m_DisplayData.m_ModelName;
        }

        List<string> baseBscList = new List<string>();

        foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> d in StaticData.Instance.PoseTableList.table)
        {
            baseBscList.Add(d.Value[card.Info.m_DisplayData.m_MotionID].bscName);
        }
        loader.STakeNames = baseBscList.ToArray();
        loader.LoadCharacter();

        return character;
    }

    private GameObject CreatCharacter(CardInfo cardInfo)
    {
        GameObject character = (GameObject)GameObject.Instantiate(AssetModel.Instance.GetAsset(cardInfo.m_DisplayData.m_EquipmentName));
        CharacterLoader loader = character.GetComponent<CharacterLoader>();

        if (cardInfo.m_DisplayData.m_ModelName != "0")
        {
            loader.partNames = new string[1];
            loader.partNames[0] = cardInfo.m_DisplayData.m_ModelName;
        }

        List<string> baseBscList = new List<string>();

        foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> d in StaticData.Instance.PoseTableList.table)
        {
            baseBscList.Add(d.Value[cardInfo.m_DisplayData.m_MotionID].bscName);
        }
        loader.STakeNames = baseBscList.ToArray();
        loader.LoadCharacter();

        return character;
    }

    private GameObject CreatCharacter(int motionID, string modelName, string equipmentName)
    {
        GameObject character = (GameObject)GameObject.Instantiate(AssetModel.Instance.GetAsset(equipmentName));
        CharacterLoader loader = character.GetComponent<CharacterLoader>();

        if(modelName!="0")
        {
            loader.partNames = new string[1];
            loader.partNames[0] = modelName;
        }

        List<string> baseBscList = new List<string>();

        foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> d in StaticData.Instance.PoseTableList.table)
        {
            baseBscList.Add(d.Value[motionID].bscName);
        }
        loader.STakeNames = baseBscList.ToArray();
        loader.LoadCharacter();

        return character;
    }

    private void PlayCharacterAnimation(string animationName)
    {
        // AlwaysAnimate keeps the clip running even when the model is off screen.
        m_CharacterModel.animation.cullingType = AnimationCullingType.AlwaysAnimate;
        AnimationState attackState = m_CharacterModel.animation[animationName];
        // The clip loops until another animation is played.
        attackState.wrapMode = WrapMode.Loop;
        m_CharacterModel.animation.Play(animationName);
    }

    private void TestData()
    {
        // Builds a model from fixed card info, parents it under modelPanel, and enlarges it by
        // basicBodySize.
        int cardInfoID = 15;
        CardInfo ci = StaticData.Instance.FindCardInfo(cardInfoID);

        m_CharacterModel = CreatCharacter(ci);
        m_CharacterModel.transform.parent = modelPanel.transform;
        m_CharacterModel.transform.localScale *= basicBodySize;
        m_CharacterModel.transform.localPosition = new Vector3(0, 0, 0);
        m_CharacterModel.transform.localRotation = new Quaternion(0, 180, 0, 0);

        PlayCharacterAnimation("sp_sw_bwait_000");
    }

    private void OnCloseClick()
    {
        GameObject.Destroy(this.gameObject);
    }
}
