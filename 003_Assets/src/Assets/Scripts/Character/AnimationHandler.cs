/*
 * Routes animation events to combat reactions. Each event's integer parameter picks a handler from
 * a table filled in Start, and most handlers read their settings from a BscFrameData string
 * carried in the event's string parameter. Hit events apply the attacker's CharacterLogic damages
 * to each target in targetGeneral, play hit or death clips, slow time briefly, lower HP bars and
 * spawn floating damage numbers. Effects are created by name through AssetModel and destroyed on
 * timers. Souls spawned by PlaySoulSFX are tracked in soulList and steered by UpdateSoul, so
 * InitSFX must run first. Sounds go through a lazily created CGameAudioPlayer released in
 * OnDestroy, or through AudioSource copies built by InitSound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AnimationHandler : MonoBehaviour
{
	/// <summary>
	/// Static, so one listener is shared by every handler. OnHit calls it only on the multi-target
	/// path, after the summed damage has been subtracted.
	/// </summary>
	public static CallbackDelegate cbDelegate  = null;
    public interface CallbackDelegate
    {
        void OnEnemyHit();
    }

    public GameObject sfxManager = null;
    public PoseTable poseTable;
    public List<AnimationHandler> targetGeneral;
    /// <summary>
    /// Live soul effects. Slots are set to null rather than removed, so PlaySoulSFX can reuse them
    /// and indexes stay stable while UpdateSoul walks the list.
    /// </summary>
    private ArrayList soulList;
    private CGameAudioPlayer m_AudioPlayer = null;
    /// <summary>
    /// Cached APControl child found by GetCurrentPos. It stays null when the hierarchy has none,
    /// and then the search repeats on every call.
    /// </summary>
    private Transform ttAP;
    public AudioSource audioSource;
	private AudioSource objAudioSource;
    /// <summary>
    /// Extra sources built by InitSound(count). bMoreAudioSource becomes true only once a positive
    /// count has built them.
    /// </summary>
    private AudioSource[] objListAudioSource;
    private bool bMoreAudioSource=false;
    public int animationID
    {
        // Reads through CharacterLogic on every access, so that component must exist on this
        // object. PlayHitAnimation uses the value to index poseTable.
        get { return gameObject.GetComponent<CharacterLogic>().General.animationID; }
    }

    delegate void OnEvent(AnimationEvent evt);

    /// <summary>
    /// Maps an event's intParameter to its handler. The table is filled in Start, so an event fired
    /// before Start throws on lookup.
    /// </summary>
    Dictionary<BscDataType, OnEvent> eventFunctions = new Dictionary<BscDataType, OnEvent>();

    void Start()
    {
        // Initialize
        if(AudioPlayer)
        {
        }

        // Registers the no-op handler for the first eight BscDataType values so each of them
        // resolves. A value with no entry throws KeyNotFoundException in OnAnimationEvent.
        for(int i = 0; i < 8; ++i)
        {
            eventFunctions.Add((BscDataType)i, new OnEvent(OnEmpty));
        }

        // Indexer assignment replaces the no-op entry, or adds the key if it lies outside the
        // first eight values.
        eventFunctions[BscDataType.Hit] = new OnEvent(OnHit);
        eventFunctions[BscDataType.Sound] = new OnEvent(OnSound);
        eventFunctions[BscDataType.SFX] = new OnEvent(OnSFX);
        eventFunctions[BscDataType.CameraShake] = new OnEvent(OnCameraShake);

    }

    /// <summary>
    /// Dispatches on intParameter. For example, an event whose intParameter equals
    /// (int)BscDataType.Hit reaches OnHit with the same event.
    /// </summary>
    public void OnAnimationEvent(AnimationEvent evt)
    {
        eventFunctions[(BscDataType)evt.intParameter](evt);
    }

    /// <summary>
    /// Must run before PlaySoulSFX, UpdateSoul or ReleaseSoulSFX, all of which dereference
    /// soulList.
    /// </summary>
    protected void InitSFX()
    {
        if(sfxManager){
            PlaySFX playSFX = sfxManager.GetComponent<PlaySFX>();
            playSFX.InitData();
        }

        // init soul list
        soulList = new ArrayList();
    }
    

    /// <summary>
    /// Spawns the named effect at this character's position and facing, parents it here so it
    /// follows the character, and destroys it after 5 seconds.
    /// </summary>
    protected void OnEventSFX(AnimationEvent evt)
    {
        string soundName = evt.stringParameter;

        if(soundName == "s011") return;

        GameObject go = CreateMySFX(soundName);
        if(go)
        {
            // Destroy only schedules removal, so the placement below still takes effect.
            Destroy(go, 5.0f);
            go.transform.position = transform.position;
            go.transform.forward = transform.forward;
            go.transform.parent = transform;

            if(soundName == "s011") //special condition: lv1torunen's swing SFX
            {
                go.transform.position += transform.forward * 0.7f;
                go.transform.position += new Vector3(0,0.07f,0);
            }
        }
    }

    /// <summary>
    /// Effects carrying AttachBonePosition are attached to this character and recorded in the
    /// general's SFXlist. Every spawned effect is then placed at this transform and destroyed after
    /// 1.5 seconds.
    /// </summary>
    protected void OnEventHitSFX(AnimationEvent evt)
    {
        string soundName = evt.stringParameter;

        GameObject go = CreateMySFX(soundName);
        if(go && go.GetComponent<AttachBonePosition>())
        {
            go.GetComponent<AttachBonePosition>().target = gameObject;
            go.GetComponent<AttachBonePosition>().SetAttach();
            gameObject.GetComponent<CharacterLogic>().General.SFXlist.Add(go);

        }
        if(go)
        {
            Destroy(go, 1.5f);
            go.transform.position = transform.position;
            go.transform.forward = transform.forward;
        }
    }

    /// <summary>
    /// Returns null when AssetModel has no asset by that name, or when the asset is not a
    /// GameObject, because the as cast then yields null.
    /// </summary>
    protected GameObject CreateMySFX(string name)
    {
        UnityEngine.Object asset = AssetModel.Instance.GetAsset(name);
        if(asset != null)
        {
            GameObject go = Instantiate(asset) as GameObject;
            return go;
        }
        else
        {
            return null;
        }
    }

    public bool PlayMySFX(string name, float time)
    {
        return PlayMySFX(name, time, false);
    }

    /// <summary>
    /// Bone-attached effects are left to AttachBonePosition for placement. Other effects are placed
    /// at this character, parented to it and destroyed after time seconds. Returns false only when
    /// the effect could not be created.
    /// </summary>
    public bool PlayMySFX(string name, float time, bool bAP)
    {
        GameObject go = CreateMySFX(name);

        if(go)
        {
            if(go.GetComponent<AttachBonePosition>())
            {
                go.GetComponent<AttachBonePosition>().target = gameObject;
                go.GetComponent<AttachBonePosition>().SetAttach();
                Destroy(go, time);
                return true;
            }

            Destroy(go, time);
            go.transform.position = transform.position;
            go.transform.forward = transform.forward;
                Transform ttr = gameObject.transform;

                go.transform.parent = ttr;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Places the effect at a given world position without parenting it, so it stays put while the
    /// character moves.
    /// </summary>
    public bool PlayMySFX(string name, float destory_time, Vector3 position)
    {
        GameObject go = CreateMySFX(name);
        
        if(go)
        {
            Destroy(go, destory_time);
            go.transform.position = position;
            go.transform.forward = transform.forward;
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Prefers the position of the APControl child and falls back to this transform. The first
    /// match in GetComponentsInChildren order wins.
    /// </summary>
    protected virtual Vector3 GetCurrentPos()
    {
        Vector3 ssPos = transform.position;
        if(ttAP == null)
        {
            Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
            foreach(Transform it in transforms)
            {

                if(it.name == "APControl")
                {

                    ttAP = it;
                    break;
                }
            }
        }

        if(ttAP)
        {
            ssPos = ttAP.position;

        }
      
        return ssPos ;
    }

    /// <summary>
    /// Reuses the first slot set to null by UpdateSoul or ReleaseSoulSFX, otherwise appends. For
    /// example, with [go0, null, go2] the new soul fills index 1.
    /// </summary>
    public void PlaySoulSFX(Vector3 pos)
    {

        GameObject go = CreateMySFX("soul");
        if(go)
        {
            Destroy(go, 5.0f);
            go.transform.position = pos;

            bool bFindSoul = false;
            // Compares the stored object reference, so only slots explicitly set to null count as
            // free.
            for(int i = 0; i < soulList.Count; ++i)
            {
                if(soulList[i] == null)
                {
                    soulList[i] = go;
                    bFindSoul = true;
                    break;
                }
            }
            if(bFindSoul == false)
            {
                soulList.Add(go);
            }
        }
    }

    /// <summary>
    /// Moves each live soul toward GetCurrentPos on the horizontal plane at 2 units per second.
    /// Within 0.1 units (squared distance below 0.01) the soul is destroyed and its slot freed.
    /// </summary>
    protected void UpdateSoul()
    {

        Vector3 monsterPos = GetCurrentPos();
     
        for(int i = 0; i < soulList.Count; ++i)
        {
            GameObject go = (GameObject)soulList[i];
            if(go)
            {
                Vector3 dis = go.transform.position - monsterPos;  
                // Height is ignored, so a soul at a different y still counts as arrived.
                dis.y = 0.0f;
                if(dis.sqrMagnitude < 0.01f)
                {
                    Destroy(go, 0.1f);
                    soulList[i] = null;
                    continue;
                }

                Vector3 dir = monsterPos - go.transform.position;   
                dir.y = 0.0f;
                // A flat direction keeps the step below horizontal as well.
                go.transform.forward = dir;
                // For example, at 60 fps deltaTime is about 0.0167, giving a step of about 0.033
                // units per frame.
                float offset = 2.0f * Time.deltaTime;
                go.transform.position += go.transform.forward * offset;
            }
        }
    }

    /// <summary>
    /// Destroys every live soul at once and nulls its slot. The list keeps its length for reuse.
    /// </summary>
    public void ReleaseSoulSFX()
    {
        for(int i = 0; i < soulList.Count; ++i)
        {
            GameObject go = (GameObject)soulList[i];
            if(go)
            {
                Destroy(go);
                soulList[i] = null;
            }
        }
    }

	//Sound Manager
	protected void InitSound()
	{
        InitSound(0);
	}

    /// <summary>
    /// Clones the audioSource prefab as the main source and, when count is positive, count more
    /// copies. Each copy is initialised through its PlaySound component and parented at zero local
    /// offset to the APControl child, or to this transform if there is none, so the sound follows
    /// the character.
    /// </summary>
    protected void InitSound(int count)
    {

        objAudioSource = Instantiate( audioSource ) as AudioSource; 

		if( objAudioSource )
		{		
            PlaySound playSound = objAudioSource.GetComponent<PlaySound>();
			playSound.InitData();
	
            Transform ttr = gameObject.transform;
            Transform[] transforms = ttr.GetComponentsInChildren<Transform>();
            foreach(Transform it in transforms)
            {
                if(it.name == "APControl")
                {
                    ttr = it;
                    break;
                }
            }

            objAudioSource.transform.parent = ttr;
            objAudioSource.transform.localPosition = Vector3.zero;
		}
        // With count 0 the extra array is not built, bMoreAudioSource stays false and hit sounds
        // use the main source.
        if(count>0)
        {
        objListAudioSource = new AudioSource[count];
        for(int i=0;i<count;++i)       
        {
            objListAudioSource[i] = Instantiate( audioSource ) as AudioSource;
            if(objListAudioSource[i])
            {		
                PlaySound playSound = objListAudioSource[i].GetComponent<PlaySound>();
                playSound.InitData();
            
                Transform ttr = gameObject.transform;
                Transform[] transforms = ttr.GetComponentsInChildren<Transform>();
                foreach(Transform it in transforms)
                {
                    if(it.name == "APControl")
                    {
                        ttr = it;
                        break;
                    }
                }
                
                objListAudioSource[i].transform.parent = ttr;
                objListAudioSource[i].transform.localPosition = Vector3.zero;
            }
        }
            bMoreAudioSource=true;
        }//if(count>0)
    }

	/// <summary>
	/// Index 1 selects objListAudioSource[0]. Index 0 selects the main source.
	/// </summary>
	protected void OnEventHitSound(AnimationEvent evt)
	{
        if(bMoreAudioSource)
        {
		    OnEventHitSound(evt, 1);
        } else {

		    OnEventHitSound(evt, 0);
        }
	}

	protected void OnEventHitSound(AnimationEvent evt, int index)
	{
		string soundName = evt.stringParameter;
		PlayMySound(soundName, index);
	}

	protected void OnEventSound(AnimationEvent evt)
	{
		string soundName = evt.stringParameter;

		PlayMySound(soundName);
	}

	public void PlayMySound(string name)
	{
		PlayMySound(name, 0);
	}

    /// <summary>
    /// index is one-based into objListAudioSource, with 0 meaning the main source. For example,
    /// index 2 plays on objListAudioSource[1]. A missing source or PlaySound component leaves it
    /// silent.
    /// </summary>
    protected void PlayMySound(string name, int index)
    {
        if( index > 0 )
        {
            if( index <= objListAudioSource.Length )
                if(objListAudioSource[index - 1] )
                {
                    PlaySound ps = objListAudioSource[index - 1].GetComponent<PlaySound>();
                    if(ps)
                    {
                        ps.Play(name);
                    }
                }
        } else {

            if(objAudioSource)
		    {
                PlaySound ps = objAudioSource.GetComponent<PlaySound>();
			    if(ps)
			    {
				    ps.Play(name);
			    }
		    }
        }
    }

    /// <summary>
    /// animation[pose] is null for an unknown clip name, so the property writes then throw.
    /// </summary>
    protected void SetAnimationState(string pose, int layer, WrapMode mode, bool enable)
    {
        AnimationState state = animation[pose];
        state.layer = layer;
        state.wrapMode = mode;
        state.enabled = enable;
    }


    /// <summary>
    /// Takes one of two paths. With more than one target, the attacker's damages are summed and
    /// taken from the player HP held by Main, then hit animations play on the non-null targets.
    /// Otherwise each target receives damages[ch.idx] separately, with effects and sounds named in
    /// the frame data.
    /// </summary>
    public void OnHit(AnimationEvent evt)
    {
		if(targetGeneral.Count > 1)
		{
            int iTotalDamage = 0;

            if(gameObject.GetComponent<CharacterLogic>().damages.Length >0){

                    for(int i=0 ; i < gameObject.GetComponent<CharacterLogic>().damages.Length;++i)
                    {
                        iTotalDamage +=gameObject.GetComponent<CharacterLogic>().damages[i].damage;
                    }

        			// For example, damages of 30 and 45 subtract 75 from CURHP in one step.
        			Main.Inst().GetPlayerHpPresent().CURHP -= iTotalDamage;

 					// Shakes the camera for 0.3 seconds on a multi-target hit.
 					Camera.mainCamera.GetComponent<Shake>().ShakeSecond = 0.3f;

					if( cbDelegate != null ){
						cbDelegate.OnEnemyHit();
							}

                // Inside the non-empty damages branch, so when there are no damages no hit
                // animation plays.
                foreach(AnimationHandler aniHandler in targetGeneral)
                {
                    if(aniHandler  != null)
                    {
                        PlayHitAnimation(aniHandler);
                    }
                }
      

            }
            // Leaves even when damages is empty, so the per-target loop below runs only for zero
            // or one target.
            return;
		}
        
		foreach(AnimationHandler aniHandler in targetGeneral)
		{
            CharacterLogic ch = aniHandler.GetComponent<CharacterLogic>();
            // The target's idx selects its entry in the attacker's damages array.
            Damage damage = gameObject.GetComponent<CharacterLogic>().damages[ch.idx];

			// A dead target takes no more damage. The game runs at half speed, and WaitForSeconds
			// counts scaled time, so the 0.5 second wait lasts about one real second.
			if(ch.IsDead)
            {
                Time.timeScale = 0.5f;
                StartCoroutine("SlowMotion",0.5f);
            }
            else
            {
				// ReceiveDamage runs before PlayHitAnimation reads IsDead, so any change it makes
				// to IsDead decides between the hit clip and the death clip.
				ch.ReceiveDamage(damage);
				PlayHitAnimation(aniHandler);
                DecreaseHPBar(aniHandler,damage.damage);

				ShowDamageBoard(aniHandler, damage);

				// execute BscFrame
				BscFrameData frame = new BscFrameData();
				// Throws if the string has fewer than sixteen newline-separated fields or if a
				// numeric field fails to parse.
				frame.Deserialize(evt.stringParameter);

				// hit Effect
				if(frame.SP1 != string.Empty)
				{
					// The effect is parented to the target at zero local offset. A failure to
					// create or place it is logged instead of aborting the rest of the hit.
					try
					{
						GameObject go = Instantiate(AssetModel.Instance.GetAsset(frame.SP1)) as GameObject;
						go.transform.parent = ch.gameObject.transform;
						go.transform.localPosition = new Vector3();
					}
					catch(Exception error)
					{
						Debug.LogError(error.Message);
					}
				}

				// arrow effect
				if(frame.SP2 != string.Empty)
				{
					try
					{
						GameObject go = Instantiate(AssetModel.Instance.GetAsset(frame.SP2)) as GameObject;
						go.transform.parent = ch.gameObject.transform;
						go.transform.localPosition = new Vector3();
					}
					catch(Exception error)
					{
						Debug.LogError(error.Message);
					}
				}

                // sound effect
				if(frame.SP3 != string.Empty)
				{
					try
					{
						if (string.IsNullOrEmpty(frame.SP3))
							return;

						// Sends the sound name to the lazily created audio player.
						if( AudioPlayer )
						{
							AudioPlayer.PlayAudio(frame.SP3);
						}
					}
					catch(Exception)
					{
					}
				}

				if(frame.SP4 != string.Empty)
				{
					try
					{
						if (string.IsNullOrEmpty(frame.SP4))
							return;

						if( AudioPlayer )
						{
							AudioPlayer.PlayAudio(frame.SP4);
						}
					}
					catch(Exception)
					{
					}
				}
            }
		}

    }

    /// <summary>
    /// Handles BscDataType values that have no behaviour, so dispatch never needs a null check.
    /// </summary>
    public void OnEmpty(AnimationEvent evt)
    {

    }

    /// <summary>
    /// FP1 sets the shake duration and FP2 sets the shake range on the main camera's Shake
    /// component.
    /// </summary>
    public void OnCameraShake(AnimationEvent evt){

        BscFrameData frame = new BscFrameData();
        frame.Deserialize(evt.stringParameter);
		 Camera.mainCamera.GetComponent<Shake>().ShakeSecond=frame.FP1;
		 Camera.mainCamera.GetComponent<Shake>().shakeRange=frame.FP2;

    }

    /// <summary>
    /// IP1 chooses the placement. 1 attaches the effect to the targets. 2 flies it from this
    /// character's T_R bone to a target's Spine1 bone. Any other value plays it on this character
    /// for FP1 seconds, or for 1.5 seconds when FP1 is 0.
    /// </summary>
    public void OnSFX(AnimationEvent evt)
    {
        BscFrameData frame = new BscFrameData();
        frame.Deserialize(evt.stringParameter);

        if(string.IsNullOrEmpty(frame.SP1))
        {
            return;
        }

        if(frame.IP1 == 1)
        {
            TargetSFX(frame.SP1);
        }
        else if(frame.IP1 == 2)
        {
            ShotSFX(frame.SP1);
        }
        else
        {
            if(frame.FP1 == 0)
            {
                PlayMySFX(frame.SP1, 1.5f);
            } 
            else 
            {
                PlayMySFX(frame.SP1, frame.FP1);
            }
        }
    }


    /// <summary>
    /// Creates a single effect. With several targets each pass overwrites both positions, so the
    /// last target in the list decides the path. startPos stays at the origin when the list is
    /// empty.
    /// </summary>
    private void ShotSFX(string name)
    {        

		GameObject go =CreateMySFX(name);
		if(go && targetGeneral !=null)
		{
	        Vector3 startPos;
	        startPos=new Vector3();
			// SelfDestroy with timeToDestroy 1.0 lets the effect outlive the 0.8 second move.
			if(go.GetComponent<SelfDestroy>() == null)
			{
		        go.AddComponent<SelfDestroy>();
				go.GetComponent<SelfDestroy>().timeToDestroy = 1.0f;
			}

            foreach(AnimationHandler aniHandler in targetGeneral)
            {
                // Adds AttachBonePosition to this character on first use so BonePosition can be
                // called.
                if(gameObject.GetComponent<AttachBonePosition>())
                {
                    go.transform.position =gameObject.GetComponent<AttachBonePosition>().BonePosition(gameObject.transform, "T_R");
                }
                else
                {
                    gameObject.AddComponent<AttachBonePosition>();
                    go.transform.position =gameObject.GetComponent<AttachBonePosition>().BonePosition(gameObject.transform, "T_R");
                }

                if(aniHandler.GetComponent<AttachBonePosition>())
                {
                    startPos =aniHandler.GetComponent<AttachBonePosition>().BonePosition(aniHandler.transform, "Spine1");
                }
                else
                {
                    aniHandler.gameObject.AddComponent<AttachBonePosition>();
                    startPos =aniHandler.GetComponent<AttachBonePosition>().BonePosition(aniHandler.transform, "Spine1");
                }
             }
            go.transform.LookAt(startPos);

	        // iTween moves the effect to the target bone over 0.8 seconds.
	        iTween.MoveTo(go, startPos, 0.8f);
		}
    }

    /// <summary>
    /// Creates a single effect. With AttachBonePosition it is retargeted on each pass and ends
    /// attached to the last target. Without it, the effect sits at this character.
    /// </summary>
    private void TargetSFX(string name)
    {
        GameObject go = CreateMySFX(name);
        if(go && targetGeneral !=null)
        {
            foreach(AnimationHandler aniHandler in targetGeneral)
            {
                if(go.GetComponent<AttachBonePosition>())
                {
                    go.GetComponent<AttachBonePosition>().target = aniHandler.gameObject;
                    go.GetComponent<AttachBonePosition>().SetAttach();
                }
                else
                {
                    go.transform.position = transform.position;
                    go.transform.forward = transform.forward;
                }
            }
        }
    }

    /// <summary>
    /// Plays SP1 through AudioPlayer, creating the player on first use. An empty name plays
    /// nothing.
    /// </summary>
    public void OnSound(AnimationEvent evt)
    {
        BscFrameData frame = new BscFrameData();
        frame.Deserialize(evt.stringParameter);

        if(string.IsNullOrEmpty(frame.SP1))
        {
            return;
        }

		if( AudioPlayer )
		{
			AudioPlayer.PlayAudio(frame.SP1);
		}
    }

    /// <summary>
    /// Reads m_AudioPlayer directly rather than through the property, so shutdown does not create a
    /// player just to remove it.
    /// </summary>
    void OnDestroy()
    {
		CGameAudioManager.RemoveAudioPlayer( m_AudioPlayer );
		m_AudioPlayer = null;
		MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Registers a player with CGameAudioManager on first access, with queued play and a 0.5 gap.
    /// OnDestroy removes it.
    /// </summary>
    public CGameAudioPlayer AudioPlayer
	{
		get
		{
			if( m_AudioPlayer == null )
			{
				m_AudioPlayer = CGameAudioManager.AddAudioPlayer();
				m_AudioPlayer.QueuePlay = true;
				m_AudioPlayer.QueuePlayGap = 0.5f;
			}

			return m_AudioPlayer;
		}
	}
    /// <summary>
    /// A dead target plays its Die clip and time slows to 0.3 for 0.5 scaled seconds. A living
    /// target plays its Hit clip on layer 2, above lower layers. Both clips are looked up by the
    /// target's animationID in this handler's poseTable.
    /// </summary>
    public void PlayHitAnimation(AnimationHandler targetGeneral)
    {
        CharacterLogic ch = targetGeneral.GetComponent<CharacterLogic>();

        if(ch.IsDead)
        {
            string poseName = poseTable.table[PoseTable.Type.Die][targetGeneral.animationID].clipName;
            targetGeneral.animation.Play( poseName );
            Time.timeScale = 0.3f;

            StartCoroutine("SlowMotion",0.5f);

        }
        else
        {
            string poseName = poseTable.table[PoseTable.Type.Hit][targetGeneral.animationID].clipName;
            targetGeneral.animation[poseName].layer = 2;
            targetGeneral.animation.Play( poseName );
        }

    }
    
    /// <summary>
    /// Started by name through StartCoroutine. Each run resets timeScale to 1 after its wait, so
    /// the first overlapping run to finish restores normal speed.
    /// </summary>
    IEnumerator SlowMotion(float ftime){
        yield return new WaitForSeconds(ftime);
        Time.timeScale = 1;
    }
    /// <summary>
    /// Does nothing when the target has no WorldtoScreenAnchor below it or its UI lacks
    /// HPBarPresent. The parameter shadows the targetGeneral field.
    /// </summary>
    public void DecreaseHPBar(AnimationHandler targetGeneral,int damage)
    {
        if(targetGeneral.GetComponentInChildren<WorldtoScreenAnchor>()== null)
            return;
        HPBarPresent hpbar;
        hpbar = targetGeneral.GetComponentInChildren<WorldtoScreenAnchor>().UI.GetComponent<HPBarPresent>();
        if(hpbar !=null)
        {
            hpbar.hpbar.CURHP-=damage;
        }
    }
    /// <summary>
    /// Spawns a floating damage number by the target's HP bar. It scales to 1.4x when damageEffect
    /// is above 1 and to 0.7x when below 1, drifts for 0.5 seconds by an offset chosen from idx,
    /// and then fades.
    /// </summary>
    public void ShowDamageBoard(AnimationHandler targetGeneral,Damage d)
    {
        if(targetGeneral.GetComponentInChildren<WorldtoScreenAnchor>() == null)
            return;
        DamageBoardControl dbControl = targetGeneral.GetComponentInChildren<WorldtoScreenAnchor>().UI.GetComponent<DamageBoardControl>();
        HPBarPresent hpbar = targetGeneral.GetComponentInChildren<WorldtoScreenAnchor>().UI.GetComponent<HPBarPresent>();
        if(dbControl != null)
        {
            GameObject obj = dbControl.CreateDamageBoard(dbControl.gameObject);

            obj.transform.localScale =new Vector3(0.35f,0.35f,0.35f);
            DamageObject _do = new DamageObject();
            _do.element =d.element;
            _do.damage =d.damage;
            _do.damageType =1;
            obj.GetComponent<DamageBoard>().SetDamageBoardValue(_do);
            obj.GetComponent<DamageBoard>().tweenDuration =0.1f;
            obj.GetComponent<DamageBoard>().intervalTime =0.2f;

            // The attacker's idx, not the target's, picks the offsets.
            int id =gameObject.GetComponent<CharacterLogic>().idx;
            float ox =0.0f;
            float oy = 0.0f;

            if(id ==1)
            {
                ox =0.4f;
                oy =1.0f;
            }
            else if(id == 2)
            {
                ox =0.7f;
                oy =0.5f;
            }
            else if(id ==3)
            {
                ox =1.0f;
                oy =1.0f;
            }else if(id == 4){
                ox =1.4f;
            }else if(id ==0)
            {
                ox = 0.0f;
            }
            Vector3 pos =new Vector3(0.27f,-0.25f ,0);
            // Starts 0.27 to the right of and 0.25 below the HP bar's position.
            obj.transform.position = hpbar.gameObject.transform.position + pos;

            // For example, idx 2 drifts by (100, -30, 0) in local units, and any idx other than 1
            // to 4 drifts by (-50, 40, 0).
            Vector3 offsetPos =new Vector3(0,0,0);
            if(_do.damageEffect >1)
            {
                if(id == 1)
                    offsetPos +=new Vector3(-100,30,0);
                else if(id == 2)
                    offsetPos +=new Vector3(100,-30,0);
                else if(id == 3)
                    offsetPos +=new Vector3(100,30,0);
                else if(id == 4)
                    offsetPos +=new Vector3(-100,-30,0);
                else
                    offsetPos +=new Vector3(-50,40,0);

                TweenScale ts = obj.AddComponent<TweenScale>();
                ts.from = obj.transform.localScale;
                ts.to = obj.transform.localScale*1.4f;
                ts.duration =0.4f;
            }
            else if(_do.damageEffect < 1)
            {
                if(id == 1)
                    offsetPos +=new Vector3(-100,30,0);
                else if(id == 2)
                    offsetPos +=new Vector3(100,-30,0);
                else if(id == 3)
                    offsetPos +=new Vector3(100,30,0);
                else if(id == 4)
                    offsetPos +=new Vector3(-100,-30,0);
                else
                    offsetPos +=new Vector3(-50,40,0);
                TweenScale ts = obj.AddComponent<TweenScale>();
                ts.from = obj.transform.localScale;
                ts.to = obj.transform.localScale*0.7f;
                ts.duration =0.4f;
            }
            else
            {
                if(id == 1)
                    offsetPos +=new Vector3(-100,30,0);
                else if(id == 2)
                    offsetPos +=new Vector3(100,-30,0);
                else if(id == 3)
                    offsetPos +=new Vector3(100,30,0);
                else if(id == 4)
                    offsetPos +=new Vector3(-100,-30,0);
                else
                    offsetPos +=new Vector3(-50,40,0);
            }

            TweenPosition tp = obj.AddComponent<TweenPosition>();
            tp.from =obj.transform.localPosition;
            tp.to =obj.transform.localPosition+ offsetPos;
            tp.duration =0.5f;
            tp.method = UITweener.Method.EaseInOut;
            tp.Play(true);

            // GetComponentsInChildren includes the board itself, so every part fades to 0.1 alpha
            // over 0.3 seconds after a 1 second delay.
            Transform[] t = obj.GetComponentsInChildren<Transform>();
            foreach(Transform tt in t)
            {
                TweenColor c = tt.gameObject.AddComponent<TweenColor>();
                c.from = new Color(1,1,1,1);
                c.to = new Color(1,1,1,0.1f);
                c.delay =1;
                c.duration = 0.3f;
    
            }
        }
    }
}
