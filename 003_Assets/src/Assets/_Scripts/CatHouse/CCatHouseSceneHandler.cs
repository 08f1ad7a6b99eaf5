/*
 * Loads an additive scene as the cat house backdrop, parents it under this object, and builds two
 * anchor arrays from named objects found in it: camera anchors and cat anchors. Once loading
 * reaches Loaded, it builds either one cat (Show3DModel) or the player's card group
 * (ShowPlayerCatHouse, then an asset preload, then InitializeCatHouse) at those anchors, giving
 * each slot its own clips and click handlers. Double-clicking a cat tweens the camera root to that
 * cat's anchor and plays a focus tween. Double-clicking the focused cat again returns the camera
 * to anchor 0. Delegates report when the scene load, a single model and the full house finish, and
 * pause and quit schedule or cancel local notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class CCatHouseSceneHandler : MonoBehaviour
{
    //_Create Scene dependence
    private enum LoadingState
    {
        /// <summary>
        /// Both show coroutines wait a frame at a time until the state is Loaded, so a request made
        /// during loading is deferred, not dropped.
        /// </summary>
        Preload = 0,
        Loading,
        Loaded
    };

    /// <summary>
    /// Prefab instantiated under the loaded scene. Its root must carry a TweenTransform, and its
    /// children a Camera and a CCatHouseSceneCameraWindow; the load coroutines dereference all
    /// three without checks.
    /// </summary>
    public GameObject MainCameraRootRef;
    /// <summary>
    /// Its instance becomes entry 0 of CameraRootPositions, the overview anchor the camera returns
    /// to when no cat is focused.
    /// </summary>
    public GameObject MainCameraPosRef;
    //_Camera time!
    public Camera SceneCamera;
    /// <summary>
    /// Overwritten during loading with the TweenTransform on the instantiated camera rig, so any
    /// inspector value is replaced.
    /// </summary>
    public TweenTransform CameraRoot;
    /// <summary>
    /// Index 0 is the overview anchor and 1 to 4 are the per-cat anchors, so an anchor index equals
    /// a cat's CatIndex (slot + 1).
    /// </summary>
    public Transform[] CameraRootPositions;

    //_References for player cats generating
    public Transform[] CatPositionReferences;
    /// <summary>
    /// Instantiated once per created character as a child placed just above the character's origin.
    /// </summary>
    public GameObject Blob;

    //_Finish callback
    public delegate void CatHouseSceneEvent(CCatHouseSceneHandler catHouse);
    public CatHouseSceneEvent OnLoadSceneFinish;
    public CatHouseSceneEvent OnShow3DModelFinish;
    public CatHouseSceneEvent OnShowPlayerHouseFinish;
    public delegate void FocusCallBack(int memberIndex);
    /// <summary>
    /// Receives the zero-based slot (CatIndex - 1) when a cat gains focus, and -1 when the camera
    /// returns to the overview.
    /// </summary>
    public FocusCallBack OnFocusFunction;//播放動畫時會呼叫 做文字顯示用

    /// <summary>
    /// One entry per display slot; a slot stays null when its data was null or its asset was
    /// missing.
    /// </summary>
    private CCatPerformer[] m_Cats;
    private DisplayData[] m_DisplayDatas;
    /// <summary>
    /// The index TweenCameraRoot actually tweened to, which can differ from the one requested after
    /// clamping or skipping empty slots.
    /// </summary>
    private int m_CameraRootPositionID;
    /// <summary>
    /// 0 while the overview is shown; otherwise the anchor index of the focused cat.
    /// OnCatDoubleClick compares it with the clicked CatIndex to decide between focusing and
    /// returning.
    /// </summary>
    private int m_CurrentCameraIndex;
    private Quaternion m_CurrentCameraRotate;
    public int CameraRootPositionID { get { return m_CameraRootPositionID; } }
    private Quaternion m_ForcusCameraRotate = new Quaternion(0, 0.0436f, 0, 1);
    private Transform m_TrRecord;
    /// <summary>
    /// Copies at most four entries, one per cat anchor; for example, six entries keep only the
    /// first four. Assigning null leaves the array null, and InitializeCatHouse then builds
    /// nothing.
    /// </summary>
    public DisplayData[] CatDisplayDatas
    {
        set
        {
            m_DisplayDatas = null;
            if (value == null) return;
            int l_iCount = value.Length;
            l_iCount = (l_iCount < 4) ? l_iCount : 4;
            m_DisplayDatas = new DisplayData[l_iCount];

            for (int i = 0; i < l_iCount; ++i)
            {
                m_DisplayDatas[i] = value[i];
            }
        }
    }

    public CCatPerformer[] Cats { get { return m_Cats; } }

    private LoadingState m_loadingState;

    /// <summary>
    /// Inspector toggle; Update resets it on the next frame and runs the single-model test once.
    /// </summary>
    public bool enableTest = false;
    // Use this for initialization
    void Start()
    {
        m_loadingState = LoadingState.Preload;

        // The state stays Preload until this coroutine finishes, so show requests made meanwhile
        // wait in their own loops.
        StartCoroutine(_LoadCatHouseSceneOff());
    }

    /// <summary>
    /// Waits for the additive load, then retries GameObject.Find once per frame until the scene
    /// root is found. The code after the loop therefore never runs with a null scene.
    /// </summary>
    private System.Collections.IEnumerator _LoadCatHouseSceneOff()
    {
        //_Load scene additive, and get reference

        yield return Application.LoadLevelAdditiveAsync("sp_06");
        GameObject scene = null;

        while (scene == null)
        {
            scene = GameObject.Find("SP_scene06");
            yield return null;
        }

        // Parenting under this object lets the final move of this transform carry the whole loaded
        // scene with it.
        scene.transform.parent = this.transform;

        scene.transform.localPosition = Vector3.zero;
        scene.transform.localRotation = Quaternion.identity;

        List<Transform> transforms = new List<Transform>();

        //_Get camera
        GameObject inst = Instantiate(MainCameraRootRef) as GameObject;
        inst.transform.parent = scene.transform;

        CameraRoot = inst.transform.GetComponent<TweenTransform>();

        Camera mainCamera = inst.GetComponentInChildren<Camera>();
        SceneCamera = mainCamera;

        // Kept off until the anchors are mapped and the load callback has run; it is re-enabled at
        // the end of the coroutine.
        SceneCamera.enabled = false;

        //_Set camera window reference
        CCatHouseSceneCameraWindow cameraWindow = inst.GetComponentInChildren<CCatHouseSceneCameraWindow>();

        // Gives the camera window a back-reference to this handler.
        cameraWindow.HouseSceneHandler = this;

        //_Map camera root positions
        inst = Instantiate(MainCameraPosRef) as GameObject;
        inst.transform.parent = scene.transform;

        // Insertion order fixes the indices: the overview anchor is 0, and the four named cameras
        // are 1 to 4.
        transforms.Add(inst.transform);
        transforms.Add(GameObject.Find("01Camera").transform);
        transforms.Add(GameObject.Find("02Camera").transform);
        transforms.Add(GameObject.Find("03Camera").transform);
        transforms.Add(GameObject.Find("04Camera").transform);

        foreach (Transform t in transforms)
        {
            if (t != null)
            {
                // Hides the anchor objects; only their transforms are used afterwards, as tween
                // targets.
                t.gameObject.SetActiveRecursively(false);
            }
        }

        // ToArray takes a copy, so clearing the list afterwards lets it be reused for the cat
        // anchors.
        CameraRootPositions = transforms.ToArray();
        transforms.Clear();

        //_Map cat positions
        transforms.Add(GameObject.Find("SP06_cat01").transform);
        transforms.Add(GameObject.Find("SP06_cat02").transform);
        transforms.Add(GameObject.Find("SP06_cat03").transform);
        transforms.Add(GameObject.Find("SP06_cat04").transform);

        foreach (Transform t in transforms)
        {
            if (t != null)
            {
                t.gameObject.SetActiveRecursively(false);
            }
        }

        CatPositionReferences = transforms.ToArray();
        transforms.Clear();

        // No cats exist yet at this point, so TweenCameraRoot forces index 0 and aims the camera
        // at the overview anchor.
        TweenCameraRoot(0);

        //_Send call back
        if (OnLoadSceneFinish != null)
            OnLoadSceneFinish(this);

        // 這裡就可以顯示 CAT HOUSE 的背景了

        m_loadingState = LoadingState.Loaded;
        SceneCamera.enabled = true;
        gameObject.transform.position = new Vector3(30, 0, 0);
    }

    /// <summary>
    /// Same steps as _LoadCatHouseSceneOff, but it marks the state Loading first and looks the
    /// scene root up once, right after the operation completes, without retrying.
    /// </summary>
    private System.Collections.IEnumerator _LoadCatHouseScene()
    {
        m_loadingState = LoadingState.Loading;

        //_Load scene additive, and get reference
        AsyncOperation async = Application.LoadLevelAdditiveAsync("sp_06");
        yield return async;
        GameObject scene = GameObject.Find("SP_scene06");

        scene.transform.parent = this.transform;

        scene.transform.localPosition = Vector3.zero;
        scene.transform.localRotation = Quaternion.identity;

        List<Transform> transforms = new List<Transform>();

        //_Get camera
        GameObject inst = Instantiate(MainCameraRootRef) as GameObject;
        inst.transform.parent = scene.transform;

        CameraRoot = inst.transform.GetComponent<TweenTransform>();

        Camera mainCamera = inst.GetComponentInChildren<Camera>();
        SceneCamera = mainCamera;

        SceneCamera.enabled = false;

        //_Set camera window reference
        CCatHouseSceneCameraWindow cameraWindow = inst.GetComponentInChildren<CCatHouseSceneCameraWindow>();

        cameraWindow.HouseSceneHandler = this;

        //_Map camera root positions
        inst = Instantiate(MainCameraPosRef) as GameObject;
        inst.transform.parent = scene.transform;

        transforms.Add(inst.transform);
        transforms.Add(GameObject.Find("01Camera").transform);
        transforms.Add(GameObject.Find("02Camera").transform);
        transforms.Add(GameObject.Find("03Camera").transform);
        transforms.Add(GameObject.Find("04Camera").transform);

        foreach (Transform t in transforms)
        {
            if (t != null)
            {
                t.gameObject.SetActiveRecursively(false);
            }
        }

        CameraRootPositions = transforms.ToArray();
        transforms.Clear();

        //_Map cat positions
        transforms.Add(GameObject.Find("SP06_cat01").transform);
        transforms.Add(GameObject.Find("SP06_cat02").transform);
        transforms.Add(GameObject.Find("SP06_cat03").transform);
        transforms.Add(GameObject.Find("SP06_cat04").transform);

        foreach (Transform t in transforms)
        {
            if (t != null)
            {
                t.gameObject.SetActiveRecursively(false);
            }
        }

        CatPositionReferences = transforms.ToArray();
        transforms.Clear();

        TweenCameraRoot(0);

        //_Send call back
        if (OnLoadSceneFinish != null)
            OnLoadSceneFinish(this);

        // 這裡就可以顯示 CAT HOUSE 的背景了

        m_loadingState = LoadingState.Loaded;
        SceneCamera.enabled = true;
        gameObject.transform.position = new Vector3(30, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Takes the first name in the card group, breaking out after one pass whether or not the
        // lookup succeeds. If that name is not in the album, test stays null and Show3DModel only
        // fires its finish callback.
        if (enableTest)
        {
            enableTest = false;

            PlayerData data = UIPlayerManager.Instance.SelfData;
            Dictionary<string, Card> cardAlbum = data.CardAlbum;
            List<string> cardGroup = data.CardGroup;

            DisplayData test = null;
            foreach (var item in cardGroup)
            {
                Card _card;
                if (true == cardAlbum.TryGetValue(item, out _card))
                {
                    test = _card.Info.m_DisplayData;
                }
                break;
            }

            CCatPerformer perform = null;
            this.Show3DModel(test, ref perform);
        }
    }

    void OnDestroy()
    {
        _RemoveAllCats();
        CatPositionReferences = null;

        MRelease.ClearAllObjectPoint(this);
    }

    public void HidePlayerCatHouse()
    {
        _RemoveAllCats();
    }

    /// <summary>
    /// Destroys each non-null performer's GameObject and nulls the array; a second call finds no
    /// cats and returns at once.
    /// </summary>
    private void _RemoveAllCats()
    {
        if (m_Cats == null) return;

        foreach (CCatPerformer item in m_Cats)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        m_Cats = null;
    }

    //_Show 1 cat
    public void Show3DModel(DisplayData _displayData, ref CCatPerformer performer)
    {
        // The model is built by a coroutine, so callers read the result from Cats once
        // OnShow3DModelFinish fires.
        StartCoroutine(_Show3DModel(_displayData));
    }

    /// <summary>
    /// After loading, it replaces all cats with a single one in slot 0 at cat anchor 0. If the data
    /// is null or creation fails, it still fires OnShow3DModelFinish so callers are not left
    /// waiting.
    /// </summary>
    private System.Collections.IEnumerator _Show3DModel(DisplayData _displayData)
    {
        while (m_loadingState != LoadingState.Loaded)
        {
            yield return null;
        }

        if (_displayData == null)
        {
            if (OnShow3DModelFinish != null)
                OnShow3DModelFinish(this);
            yield break;
        }

        // Cats are removed only after the null check, so null display data leaves the current cats
        // in place.
        _RemoveAllCats();

        m_Cats = new CCatPerformer[1];

        m_Cats[0] = _CreateCharacter(_displayData);

        if (m_Cats[0] == null)
        {
            if (OnShow3DModelFinish != null)
                OnShow3DModelFinish(this);
            yield break;
        }

        m_Cats[0].transform.parent = gameObject.transform;

        // A null anchor 0 falls back to the origin and the world forward direction.
        m_Cats[0].transform.localPosition = (CatPositionReferences[0] == null) ? Vector3.zero : CatPositionReferences[0].localPosition;
        m_Cats[0].transform.forward = (CatPositionReferences[0] == null) ? Vector3.forward : CatPositionReferences[0].forward;
        m_Cats[0].transform.localScale = (CatPositionReferences[0] == null) ? Vector3.forward : CatPositionReferences[0].localScale;

        m_Cats[0].WaitingClipName = "sp_cat_wait_000";
        m_Cats[0].PlayAnimationOnce(m_Cats[0].WaitingClipName);

        if (OnShow3DModelFinish != null)
            OnShow3DModelFinish(this);
    }
    //~_Show 1 cat

    //_Show player cats
    public void ShowPlayerCatHouse()
    {
        StartCoroutine(_ShowPlayerCatHouse());
    }

    /// <summary>
    /// Builds the display list from the card group. An empty name adds a null placeholder that
    /// keeps its slot, while a name missing from the album adds nothing. For example, the group
    /// ["a", "", "b"] with "a" missing yields [null, dataB], so "b" lands in slot 1 instead of 2.
    /// </summary>
    private System.Collections.IEnumerator _ShowPlayerCatHouse()
    {
        while (m_loadingState != LoadingState.Loaded)
        {
            yield return null;
        }

        PlayerData player = UIPlayerManager.Instance.SelfData;
        Dictionary<string, Card> cards = player.CardAlbum;
        List<string> cardNames = player.CardGroup;
        List<DisplayData> displayDataList = new List<DisplayData>();
        foreach (string cardname in cardNames)
        {
            if (cardname == string.Empty)
            {
                displayDataList.Add(null);
            }
            else if (cards.ContainsKey(cardname))
            {
                displayDataList.Add(cards[cardname].Info.m_DisplayData);
            }
        }

        // Goes through the setter, so only the first four entries reach InitializeCatHouse.
        CatDisplayDatas = displayDataList.ToArray();

        // Gathers model and equipment asset names to preload, skipping "0", which _CreateCharacter
        // also treats as no model.
        List<string> preloadAssets = new List<string>();
        foreach (DisplayData dData in displayDataList)
        {
            if (dData == null) continue;

            if (dData.m_ModelName != "0") { preloadAssets.Add(dData.m_ModelName); }
            if (dData.m_EquipmentName != "0") { preloadAssets.Add(dData.m_EquipmentName); }
        }

        yield return null;

        // Only a callback with a negative index builds the house and re-aims the camera; calls
        // with non-negative indices do nothing here.
        AssetModel.Instance.InceptTask(preloadAssets, (int index) =>
        {
            if (index < 0) 
            { 
                InitializeCatHouse();
                TweenCameraRoot(0);
            }
        });
    }

    /// <summary>
    /// Needs CatDisplayDatas and CatPositionReferences to be set first. It creates one performer
    /// per slot and leaves null slots empty. Each of slots 0 to 3 gets fixed clips and handlers,
    /// and every cat gets CatIndex = slot + 1, matching its camera anchor.
    /// </summary>
    public void InitializeCatHouse()
    {
        _RemoveAllCats();

        if (m_DisplayDatas == null || m_DisplayDatas.Length == 0) return;

        int l_iCount = m_DisplayDatas.Length;
        m_Cats = new CCatPerformer[l_iCount];

        // Motion IDs of the non-null entries are loaded as one animation pack before any character
        // is created.
        List<int> pack = new List<int>();
        for (int i = 0; i < l_iCount; ++i)
        {
            if (m_DisplayDatas[i] == null) continue;
            pack.Add(m_DisplayDatas[i].m_MotionID);
        }

        AssetModel.Instance.LoadAnimationPack(100, pack);

        for (int i = 0; i < l_iCount; ++i)
        {
            m_Cats[i] = _CreateCharacter(m_DisplayDatas[i]);

            if (m_Cats[i] == null) continue;

            m_Cats[i].transform.parent = gameObject.transform;

            // Anchors are read by slot number; the setter's cap of four keeps the slots within the
            // four cat anchors.
            m_Cats[i].transform.localPosition = CatPositionReferences[i].localPosition;
            m_Cats[i].transform.forward = CatPositionReferences[i].forward;
            m_Cats[i].transform.localScale = CatPositionReferences[i].localScale;

            //_特殊动作植入
            if (i == 0)//_Skipping rope
            {
                m_Cats[0].WaitingClipName = "sp_cat_wait_000";
                m_Cats[0].RandomClipName = "sp_cat_emo_000";
                m_Cats[0].ActionClipName = "sp_cat_emo_003";
                m_Cats[0].RandomPlayRange = 2;

                m_Cats[0].CatIndex = i + 1;
                m_Cats[0].OnCatPerformerDoubleClick = OnCatDoubleClick;
            }
            if (i == 1)//_Shuffling ball
            {
                m_Cats[1].WaitingClipName = "sp_cat_wait_000";
                m_Cats[1].RandomClipName = "sp_cat_emo_001";
                m_Cats[1].ActionClipName = "sp_cat_emo_009";
                m_Cats[1].RandomPlayRange = -3;

                m_Cats[1].CatIndex = i + 1;
                m_Cats[1].OnCatPerformerDoubleClick = OnCatDoubleClick;
            }
            if (i == 2)//_Dodgeballing
            {
                m_Cats[2].WaitingClipName = "sp_cat_emo_004";
                m_Cats[2].ActionClipName = "sp_cat_emo_006";

                // Adds an event to slot 2's waiting clip at 2.666 s that calls PlayAt with the
                // clip's name and 0.666. DontRequireReceiver avoids an error if no component
                // handles the message.
                AnimationEvent _animationEvent = new AnimationEvent();
                //_Add event
                _animationEvent.stringParameter = m_Cats[2].WaitingClipName;//current clip name
                _animationEvent.floatParameter = 0.666f;
                _animationEvent.functionName = "PlayAt";
                _animationEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
                _animationEvent.time = 2.666f;
                _animationEvent.objectReferenceParameter = m_Cats[2];

                m_Cats[2].animation[m_Cats[2].WaitingClipName].clip.AddEvent(_animationEvent);

                m_Cats[2].CatIndex = i + 1;
                m_Cats[2].OnCatPerformerDoubleClick = OnCatDoubleClick;
            }
            if (i == 3)//_Sleeping
            {
                m_Cats[3].WaitingClipName = "sp_cat_emo_007";
                m_Cats[3].OnCatPerformerClick = OnSleepingCatClick;//唯一一只睡觉猫单击响应

                // Negating the z scale mirrors the model along its local z axis.
                Vector3 tempScale = m_Cats[3].gameObject.transform.localScale;
                tempScale.z *= -1;
                m_Cats[3].gameObject.transform.localScale = tempScale;

                m_Cats[3].CatIndex = i + 1;
                m_Cats[3].OnCatPerformerDoubleClick = OnCatDoubleClick;

                CapsuleCollider cc= m_Cats[3].gameObject.GetComponent<CapsuleCollider>();
                // Direction 0 lays the capsule along the local X axis, and its centre shifts -0.1
                // on X; this reshapes the collider added in _CreateCharacter.
                cc.direction = 0;
                cc.center = new Vector3(-0.1f, 0, cc.center.z);
            }

            // Every created cat, whatever its slot, starts by playing its waiting clip.
            m_Cats[i].PlayAnimationOnce(m_Cats[i].WaitingClipName);

            m_Cats[i].gameObject.name = "CatPerformer" + i;
        }

        // Fires after the loop even if some or all slots came out null.
        if (OnShowPlayerHouseFinish != null)
            OnShowPlayerHouseFinish(this);
    }

    private void OnSleepingCatClick(int index)
    {
    }

    /// <summary>
    /// Index is the clicked cat's CatIndex (1 to 4). For example, from the overview,
    /// double-clicking cat 2 plays sound "Cat_2", tweens to anchor 2, plays focus group 1 forward
    /// and passes 1 to OnFocusFunction. Double-clicking cat 2 again tweens to anchor 0, plays group
    /// 1 backward, replays group 0 and passes -1.
    /// </summary>
    private void OnCatDoubleClick(int index)
    {
        if (m_CurrentCameraIndex != index)
        {
            //_Add camera tween track
            string _sound = "Cat_" + index;
            CGameAudioManager.PlaySound(_sound);
            // The stored value is the index actually reached, which can be a later anchor if the
            // requested slot was empty.
            m_CurrentCameraIndex = TweenCameraRoot(index);

            //_focus
            if (index != 4)
            {
                ActiveFocusCameraTween(true, false, index);
            }
            else//_4号有躺下的动作，帮助文字的展示 sp06_camera004和002的动画感觉连接不到一块
            {
                // Cat 4 uses focus group 2 instead of group 1.
                ActiveFocusCameraTween(true, true, index);
            }

            if (OnFocusFunction != null)
                OnFocusFunction(index - 1);
        }
        else
        {
            //_Reset camera tween track
            TweenCameraRoot(0);
            // Reads the focused index before it is reset below, to reverse the same tween group
            // that was played forward.
            if (m_CurrentCameraIndex != 4)
            {
                ActiveFocusCameraTween(false, false, 0);
            }
            else
            {
                ActiveFocusCameraTween(false, true, 0);
            }
            m_CurrentCameraIndex = 0;

            if (OnFocusFunction != null)
                OnFocusFunction(-1);
        }
    }

    private CCatPerformer _CreateCharacter(DisplayData displayData)
    {
        // Null data yields no character, and callers skip that slot.
        if (displayData == null) return null;

        return _CreateCharacter(displayData.m_MotionID, displayData.m_ModelName, displayData.m_EquipmentName, displayData.m_SFXName);
    }

//不会出现的.. let it pass
#pragma warning disable 168
    private CCatPerformer _CreateCharacter(int motionID, string modelName, string equipmentName, string sfxname)
    {
        // The equipment asset is the base prefab that gets instantiated; if it is missing, no
        // character is created. A model name other than "0" becomes the loader's only part name.
        object l_obj = AssetModel.Instance.GetAsset(equipmentName);
        if (l_obj == null) {
			return null;
		}

        GameObject _CharacterObj = Instantiate(AssetModel.Instance.GetAsset(equipmentName)) as GameObject;
        CharacterLoader _CharacterLoader = _CharacterObj.GetComponent<CharacterLoader>();

        GameObject blob = Instantiate(Blob) as GameObject;
        blob.transform.parent = _CharacterObj.transform;
        blob.transform.localPosition = new Vector3(0f, 0.008f, 0f);

        if (modelName != "0")
        {
            _CharacterLoader.partNames = new string[1];
            _CharacterLoader.partNames[0] = modelName;
        }

        List<string> _clips = new List<string>();

        // Adds the bscName of each pose table type with an entry for motionID, so the clip list
        // can hold one name per type.
        foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> item in StaticData.Instance.PoseTableList.table)
        {
            PoseTable.Pose _pose;
            if (item.Value.TryGetValue(motionID, out _pose))
            {
                _clips.Add(_pose.bscName);
            }
        }

        _CharacterLoader.STakeNames = _clips.ToArray();

        _CharacterLoader.LoadCharacter();

        Game.ShaderReplace.ReplaceForDevice(_CharacterObj);

        // The collider is added before CCatPerformer; slot 3 later reorients this same collider.
        _CharacterObj.AddComponent<CapsuleCollider>();

        CCatPerformer performer = _CharacterObj.AddComponent<CCatPerformer>();
        performer.AnimationClipNames = _clips;

        // 藏所有與武器及羽翼相關的物件
        GameUtility.HideWeapon(performer.gameObject);

        // 藏 Reference 物件(Reference02...)、APControl
        foreach (var renderer in performer.gameObject.GetComponentsInChildren<MeshRenderer>())
        {
            // Hides mesh renderers whose object names contain "Reference" or "APControl"; the
            // objects themselves stay active.
            if ((renderer.gameObject.name.Contains("Reference")==true)
             || (renderer.gameObject.name.Contains("APControl")==true))
            {
                renderer.enabled = false;
            }
        }

        List<GameObject> SFXlist = new List<GameObject>();

        // An empty or "0" effect name means no effect. Otherwise the effect root and each
        // descendant with AttachBonePosition are aimed at the character and attached.
        if (sfxname != string.Empty && sfxname !="0")
        {
            GameObject SFXobject = (GameObject)Instantiate(AssetModel.Instance.GetAsset(sfxname));

            if (SFXobject.GetComponent<AttachBonePosition>())
            {
                SFXobject.GetComponent<AttachBonePosition>().target = _CharacterObj;
                SFXobject.GetComponent<AttachBonePosition>().SetAttach();
            }

            SetSFXAlBones(SFXobject.transform, performer.gameObject, SFXlist);

            for (int j = 0; j < SFXlist.Count; j++)
            {
                SFXlist[j].GetComponent<AttachBonePosition>().target = performer.gameObject;
                SFXlist[j].GetComponent<AttachBonePosition>().SetAttach();
            }
        }

        return performer;
    }
#pragma warning restore 168


    /// <summary>
    /// Depth-first walk that adds a child's matching descendants before the child itself; the root
    /// passed in is not tested here, as the caller handles it.
    /// </summary>
    private void SetSFXAlBones(Transform current, GameObject character, List<GameObject> SFXlist)
    {
        for (int j = 0; j < current.GetChildCount(); j++)
        {
            GameObject child = current.GetChild(j).gameObject;
            if (child.transform.GetChildCount() != 0)
            {
                SetSFXAlBones(child.transform, character, SFXlist);
            }

            if (child.GetComponent<AttachBonePosition>())
            {
                SFXlist.Add(child);
            }
        }
    }
    //~_Show player cats

    //_Tween camera root for all cat focus
    public int TweenCameraRoot(int index)
    {
        // Returns -1 when the rig or anchors are missing. An index beyond the anchors falls back
        // to 0, as does an index with no cats or one past the cat count. An empty cat slot makes
        // it try the next index; for example, cats [A, null, C] with index 2 move on to 3 and
        // tween there. The recursion always ends, because a rising index eventually falls back to
        // 0, which is never skipped.
        if (CameraRoot == null || CameraRootPositions == null || CameraRootPositions.Length == 0)
            return -1;

        if (index > CameraRootPositions.Length - 1)
            index = 0;
        //使用錯誤可以允許
        if (m_Cats == null || (index - 1) > (m_Cats.Length - 1))
            index = 0;
        
        if (index != 0 && m_Cats[index - 1] == null)
        {
            return TweenCameraRoot(++index);
        }

        // Starts from the root's own current transform, and Reset rewinds the tween before it
        // plays forward.
        CameraRoot.from = CameraRoot.transform;
        CameraRoot.to = CameraRootPositions[index];
        CameraRoot.Reset();
        CameraRoot.Play(true);

        m_CameraRootPositionID = index;

        return index;
    }

    /// <summary>
    /// Waits the given seconds, then snaps the camera's local rotation.
    /// </summary>
    private System.Collections.IEnumerator ChangeCameraRotate(Quaternion rotate, float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        SceneCamera.transform.localRotation = rotate;
    }

    //_Tween camera root end
    //_Tween camera for focusing
    public void ActiveFocusCameraTween(bool foward)
    {
        // If several tweens on the camera have group 1, the last one found is played, in the given
        // direction.
        TweenTransform[] tweenTransforms = SceneCamera.GetComponents<TweenTransform>();
        TweenTransform focusCamera = null;
        for (int i = 0; i < tweenTransforms.Length; i++)
        {
            if (tweenTransforms[i].tweenGroup == 1)
            {
                focusCamera = tweenTransforms[i];
            }
        }

        if (focusCamera != null)
        {
            focusCamera.Play(foward);
        }
    }

    public void ActiveFocusCameraTween(bool foward, bool isSleep, int index)
    {
        TweenTransform[] tweenTransforms = SceneCamera.GetComponents<TweenTransform>();
        TweenTransform focusCamera = null;
        TweenTransform moveFromCamera = null;

        // Group 2 is the sleeping-cat focus and group 1 the normal one. Group 0 is rewound and
        // replayed only when index is 0, which means returning to the overview, and only if a
        // focus tween was found.
        int groupID = isSleep ? 2 : 1;

        for (int i = 0; i < tweenTransforms.Length; i++)
        {
            if (tweenTransforms[i].tweenGroup == groupID)
            {
                focusCamera = tweenTransforms[i];
            }

            if (tweenTransforms[i].tweenGroup == 0)
            {
                moveFromCamera = tweenTransforms[i];
            }
        }

        if (focusCamera != null)
        {
            focusCamera.Play(foward);
            if (index == 0 && moveFromCamera != null)
            {
                moveFromCamera.Reset();
                moveFromCamera.Play(true);
            }
        }
    }

    //_copy camera for focus
    private void CopyComponentInfo(Component targetItem, Component copyItem)
    {
        // Copies every public field of copyItem's runtime type onto targetItem by reflection;
        // properties are not copied. SetValue throws if targetItem lacks the field's declaring
        // type.
        System.Reflection.FieldInfo[] _fields = copyItem.GetType().GetFields();
        foreach (System.Reflection.FieldInfo _info in _fields)
        {
            _info.SetValue(targetItem, _info.GetValue(copyItem));
        }
    }
    //~_copy camera for focus

    void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            // Per-account flag that defaults to 1 when unset; a value of exactly 0 skips
            // scheduling on pause. On resume, all four types are cancelled whatever the flag is.
            int _push = PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "PushNotification", 1);

            if (_push == 0) return;

            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.Stamina);
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.Activity);
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.DailyGift);
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.NoLogin);
        }
        else
        {
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.Stamina);
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.Activity);
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.DailyGift);
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.NoLogin);
        }

    }

    void OnApplicationQuit()
    {
        // On quit, the four types are scheduled when the flag is above 0 and cancelled otherwise.
        int _push = PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "PushNotification", 1);

        if (_push > 0)
        {
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.Stamina);
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.Activity);
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.DailyGift);
            LocalNotificationManager.PushNotificationByType(LocalNotificationManager.NotificationType.NoLogin);
        }
        else
        {
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.Stamina);
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.Activity);
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.DailyGift);
            LocalNotificationManager.CancelNotificationByType(LocalNotificationManager.NotificationType.NoLogin);
        }
    }
}
