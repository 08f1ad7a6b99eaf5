/*
 * Combines several skinned mesh parts into one SkinnedMeshRenderer on this GameObject and sets up
 * its Animation component from BSC data. LoadCharacter runs from Start when mLoadAtStart is set.
 * It builds one SPart per partNames entry, and _LoadPart briefly instantiates each asset to copy
 * its submeshes, materials and bone names. _CombineCharacterModel then merges those lists and maps
 * the bone names to Transforms under mCharacter. Finally the Animation component is replaced, and
 * _InitAnimation adds either plain clips or BSC take clips with event clips for each STakeNames
 * entry.
 */
using System.Collections.Generic;

using UnityEngine;

public class CharacterLoader : MonoBehaviour 
{
	/// <summary>
	/// Asset keys passed to AssetModel.GetAsset. Entry i becomes m_vParts[i], and an empty entry
	/// leaves that part blank.
	/// </summary>
	public string[] partNames;

	public GameObject[] partAssets;

	/// <summary>
	/// Names looked up in the BSC action table. Each becomes either a plain clip or a take clip
	/// plus an event clip.
	/// </summary>
	public string[] STakeNames;

	public AnimationClip[] animationAssets;

	public bool synchronizeNames;

	/// <summary>
	/// Created by LoadCharacter; Release reads it, so it needs LoadCharacter to have run first.
	/// </summary>
	private SPart[] m_vParts;

	public GameObject mCharacter;

    public string m_AssetBundleName;

    public bool mLoadAtStart;

    /// <summary>
    /// Target of the flat curve on each event clip. The curve only gives that clip its length; the
    /// value stays 1.
    /// </summary>
    public float animationDummyAttribute;

	class SPart
	{
		public int ID;

		public string AssetPath = string.Empty;

		public List<CombineInstance> m_vCombineInstances = new List<CombineInstance>();
		public List<Material> m_vMaterials = new List<Material>();
		public List<string> m_vBones = new List<string>();
	}
			
	// method
	protected void Release()
	{
		for( int i=0; i!=m_vParts.Length; ++i )
		{
			if( m_vParts[i].m_vCombineInstances != null )
			{
				m_vParts[i].m_vCombineInstances.Clear();
				m_vParts[i].m_vMaterials.Clear();
				m_vParts[i].m_vBones.Clear();
			}
		}
	}

    void Start()
    {
        if( mLoadAtStart )
        {
            LoadCharacter();
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void LoadCharacter()
    {
        if (m_AssetBundleName == string.Empty)
        {
            m_AssetBundleName = gameObject.name;
        }

        // The character is always this component's own object, so parts are combined onto it and
        // bones are looked up in its hierarchy.
        mCharacter = gameObject;

        // _CombineCharacterModel reads this renderer and needs it to exist.
        if (mCharacter.GetComponent<SkinnedMeshRenderer>() == null)
        {
            mCharacter.AddComponent<SkinnedMeshRenderer>();
        }

		// 로딩
		m_vParts = new SPart[partNames.Length];


        for( int i = 0; i < m_vParts.Length; i++ )
		{
			m_vParts[i] = new SPart();
			m_vParts[i].AssetPath = partNames[i];
		}

		// Every part must be loaded before combining, because the combine reads all parts' lists
		// at once.
		for( int i = 0; i < m_vParts.Length; i++ )
			_LoadPart( i);

		_CombineCharacterModel();

        var origAni = mCharacter.GetComponent<Animation>();
        if (origAni != null)
        {
            // Removed at once rather than at frame end, so the new Animation starts with no clips
            // or events from an earlier load.
            DestroyImmediate(origAni);
        }
        var newAni = mCharacter.AddComponent<Animation>();

        _InitAnimation(newAni);
    }
	
	
	void _InitAnimation(Animation animation)
	{
        AssetModel.Instance.LoadAnimationPackByTakeName(100000, STakeNames);

        var bscFullDatas = new List<BscFullData>();
        foreach (var itStakeName in STakeNames)
        {
            if (AnimationData.mBSCData.mFullDataList.ContainsKey(itStakeName) == false)
            {
                // A name missing from the BSC table falls back to a clip with exactly that name.
                // The warning follows whether or not that clip was found.
                AnimationClip clip = AssetModel.Instance.GetAsset(itStakeName) as AnimationClip;
                if (clip)
                {
                    animation.AddClip(clip, itStakeName);
                }

                if (DisableDebugMsg.MsgDisable == false)
                {
                    Debug.LogWarning("STake(" + itStakeName + ") don't exist in BSC.");
                }
            }
            else
            {
                BscFullData bscFullData = AnimationData.mBSCData.mFullDataList[itStakeName];
                bscFullDatas.Add(bscFullData);
            }
        }

        var takeNames = new List<string>();
        foreach (var itBscFullData in bscFullDatas)
        {
            takeNames.Add(itBscFullData.TakeName);
        }

        // A second load fetches the take clips named by each BSC entry's TakeName before they are
        // added.
        AssetModel.Instance.LoadAnimationPackByTakeName(100000, takeNames.ToArray());

        foreach (var itBscFullData in bscFullDatas)
        {
            // Events are attached only when the take clip was added.
            if (_addAnimationClip(itBscFullData, animation))
            {
                AnimationData.AddAnimationEvent(itBscFullData, animation);
            }
        }
    }

    private bool _addAnimationClip(BscFullData fullData, Animation animation)
    {
        // The action's first entry must be its take. mDataList[0] is read with no count check, and
        // the SP1 of its first frame becomes the clip's name inside the Animation.
        if (fullData.mDataList[0].mDataType != BscDataType.Take)
        {
            Debug.LogError(string.Format("STake({0}). first attribute must be [take].", fullData.STakeName));
            return false;
        }

        AnimationClip clip = AssetModel.Instance.GetAsset(fullData.TakeName) as AnimationClip;

        if (clip)
        {
            animation.AddClip(clip, fullData.mDataList[0].mFrameDataList[0].SP1);
        }
        else
        {
            print("clip not found:" + fullData.TakeName);
            return false;
        }

        // for event

        string eventClipName = fullData.mActionName + "_event";
        // An empty clip named after the action plus "_event" carries the events on layer 1.
        // Playing it with default settings therefore does not stop the take on layer 0.
        animation.AddClip(new AnimationClip(), eventClipName);

        animation[eventClipName].layer = 1;
        animation[eventClipName].weight = 1;
        animation[eventClipName].blendMode = AnimationBlendMode.Blend;

        // Each added take replaces the default clip, so the last one added wins.
        animation.clip = clip;

        // A flat curve from 0 to clip.length gives the empty event clip the same length as the
        // take, so events placed in its time range line up with the take.
        animation[eventClipName].clip.SetCurve(string.Empty, typeof(CharacterLoader), "animationDummyAttribute",
            AnimationCurve.Linear(0, 1.0f, clip.length, 1.0f));

        return true;
    }
	
    private void _LoadPart(int index)
    {
        // An empty path leaves this part's lists empty, so the part adds nothing to the combine.
        if (m_vParts[index].AssetPath == string.Empty)
            return;

        Object asset = null;

        asset = AssetModel.Instance.GetAsset( m_vParts[index].AssetPath );

        if( asset == null )
        {
            Debug.LogError( string.Format( "LoadAsset Null: {0}", m_vParts[index].AssetPath ) );
            return;
        }

        // A temporary instance supplies the renderers, materials and bones; it is destroyed at the
        // end, once their data is copied.
        GameObject assetObject = (GameObject)Instantiate( asset );

        m_vParts[index].m_vCombineInstances.Clear();
        m_vParts[index].m_vMaterials.Clear();
        m_vParts[index].m_vBones.Clear();
        
        foreach( SkinnedMeshRenderer meshRenderer in assetObject.GetComponentsInChildren<SkinnedMeshRenderer>( true ) )
        {
            // Use Material
            Material material = meshRenderer.material;

            // Reading .material gives the renderer its own material instance. Renderers without a
            // material are skipped entirely and add no submeshes or bones.
            if( !material )
                continue;
            
            meshRenderer.material = material;

            // Material All Push
            m_vParts[index].m_vMaterials.AddRange( meshRenderer.materials );
			
            // Add CombineInstance
            for( int i=0; i<meshRenderer.sharedMesh.subMeshCount; ++i )
            {
                // One CombineInstance per submesh, all sharing the same mesh, so submesh order
                // follows the order of that renderer's materials.
                CombineInstance combineInstance = new CombineInstance();
                combineInstance.mesh = meshRenderer.sharedMesh;
                combineInstance.subMeshIndex = i;
                m_vParts[index].m_vCombineInstances.Add( combineInstance );
            }

            // Add BoneName
            foreach( Transform pBoneTransform in meshRenderer.bones )
            {
                // Only names are kept, because these bones belong to the temporary instance; they
                // are matched to mCharacter's own Transforms later.
                m_vParts[index].m_vBones.Add( pBoneTransform.name );
            }
        }

        Destroy( assetObject );
    }
	
    public void CreateCharacterModel( string BaseModelPath )
	{
        GameObject.Destroy(mCharacter);
        mCharacter = (GameObject)Instantiate( Resources.Load( BaseModelPath ) as GameObject );
        mCharacter.AddComponent<SkinnedMeshRenderer>();
	}
	
    protected void _CombineCharacterModel()
	{
        List<CombineInstance> combineList = new List<CombineInstance>();
        List<Material> materialList = new List<Material>();
        List<Transform> boneList = new List<Transform>();

		SkinnedMeshRenderer skinnedMeshRenderer = mCharacter.GetComponent<SkinnedMeshRenderer>();
		// Includes mCharacter itself and its active children only.
		Transform[] boneArray = mCharacter.GetComponentsInChildren<Transform>();

		for( int i = 0; i < m_vParts.Length; ++i )
		{
			if( m_vParts[i].m_vMaterials != null )
				materialList.AddRange( m_vParts[i].m_vMaterials );
			combineList.AddRange( m_vParts[i].m_vCombineInstances );
			
			// Replace MeshRenderer's useWhether Bone
			foreach( string boneName in m_vParts[i].m_vBones )
			{
				// The first Transform with a matching name wins; a name with no match adds nothing
				// to boneList.
				foreach( Transform itBone in boneArray )
				{
					if( itBone.name == boneName )
					{
						boneList.Add( itBone );
						break;
					}
				}
			}
		}
		
		if( skinnedMeshRenderer.sharedMesh == null )
			skinnedMeshRenderer.sharedMesh = new Mesh();
		// mergeSubMeshes false keeps one submesh per CombineInstance, so submeshes line up with
		// materialList by index. useMatrices false leaves vertices in each mesh's own space.
		skinnedMeshRenderer.sharedMesh.CombineMeshes( combineList.ToArray(), false, false );

		skinnedMeshRenderer.bones = boneList.ToArray();
		skinnedMeshRenderer.materials = materialList.ToArray();
	}

    /// <summary>
    /// Makes each component positive and at least minSize. For example, minSize 0.005 and (-0.2,
    /// 0.001, 0) give (0.2, 0.005, 0.005).
    /// </summary>
    Vector3 resizeBox(float minSize, Vector3 ext)
    {
        ext.x = Mathf.Abs(ext.x);
        if (ext.x < minSize)
        {
            ext.x = minSize;
        }
        ext.y = Mathf.Abs(ext.y);
        if (ext.y < minSize)
        {
            ext.y = minSize;
        }
        ext.z = Mathf.Abs(ext.z);
        if (ext.z < minSize)
        {
            ext.z = minSize;
        }
        return ext;
    }

    /// <summary>
    /// Walks the children of parent recursively. For each child whose name starts with "D_", the
    /// parent gets a kinematic Rigidbody if it has none. The child, entered with bDSkel true, then
    /// gets a gravity-free non-kinematic Rigidbody, a CharacterJoint and a BoxCollider.
    /// </summary>
    void _GenerateDynameSkeleton(Transform parent, bool bDSkel)
    {
        if (bDSkel && parent.gameObject.GetComponent<Rigidbody>() == null)
        {
            Rigidbody r = parent.gameObject.AddComponent<Rigidbody>();
            r.useGravity = false;
            r.isKinematic = false;

            CharacterJoint c = parent.gameObject.AddComponent<CharacterJoint>();
            c.connectedBody = parent.parent.GetComponent<Rigidbody>();

            BoxCollider cc = parent.gameObject.AddComponent<BoxCollider>();

            Vector3 myPos = parent.parent.position - parent.position;
            Vector3 mid = (parent.parent.position + parent.position) * 0.5f;
            cc.center = mid;
            cc.extents = resizeBox(0.005f,mid);
        }

        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name.Substring(0, 2) == "D_")
            {
                // The parent's body is added before the recursion, so the child's CharacterJoint
                // finds it as connectedBody.
                if (parent.GetComponent<Rigidbody>() == null)
                {
                    Rigidbody r = parent.gameObject.AddComponent<Rigidbody>();
                    r.useGravity = false;
                    r.isKinematic = true;
                }

                _GenerateDynameSkeleton(child,true);
            }
        }
    }
}
