/*
 * Runs the explore page: a stamina-priced button, a server request for a random level of the
 * current group, a two-slide animation, and reward panels the player clicks through. Control
 * passes from StartExplorePage to OnExplore on click, then to SendExploreMessage and the server
 * callback ReciveExploreResult. That callback starts the ExploreActing coroutine, which hands over
 * to ExploreResultControler. The controller steps through player info, card reward, cat coin
 * reward and the end state as OnScreenClick advances m_ShowStep. enableClick, cleared and restored
 * through WaitForTween, stops screen clicks from advancing while tweens play. The reward fields
 * are filled only by the server callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class ExplorePageManager : MonoBehaviour
{
	#region private value
	
	/// <summary>
	/// Group being explored; set by StartExplorePage and read by LevelName, StaminaCost and
	/// SendExploreMessage.
	/// </summary>
	private RuntimeLevelGroup m_CurrentLevelGroup;
	/// <summary>
	/// Result step: 0 player info, 1 card reward, 2 cat coin reward, 3 end.
	/// </summary>
	private int m_ShowStep;
	/// <summary>
	/// Starts false, so screen clicks do nothing until the delayed EnableClick from WaitForTween
	/// runs.
	/// </summary>
	private bool enableClick;
 	/// <summary>
 	/// Moves the current panel from left to centre; m_CurrentTweenLeft moves it from centre to
 	/// right when the screen is clicked.
 	/// </summary>
 	private TweenTransform m_CurrentTweenGo;
	private TweenTransform m_CurrentTweenLeft;
	private TweenTransform m_BtnTween;
	
	#pragma warning disable 219
	private GameObject m_CurrentObject;
	/// <summary>
	/// Player level taken before the request, compared with the current level to decide whether the
	/// level-up sprite shows.
	/// </summary>
	private int m_BeforeLevel;
	#pragma warning restore 219
	
	#pragma warning disable 219
	private int m_CoinGet;
	private int m_ExpGet;
	private int m_EventID;
	/// <summary>
	/// Null until the first server result; step 1 is skipped while it is null or empty.
	/// </summary>
	private List<Card> m_CardsGet = null;
	private int m_CatCoin;
	#pragma warning restore 219
	
	#endregion
	
	#region public delegate
	
	public delegate void CallBackDelegate ();
	
	#endregion
	
	#region public value
	
	public CallBackDelegate OnStaminaNotEnough;
	public CallBackDelegate OnCSNotEnough;
	
	public GameObject screenButton;
	public GameObject exploreButton;
	public GameObject explorePlayerInfoRef;
	public GameObject exploreCardInfoRef;
	public GameObject exploreCatCoinInfoRef;
	public GameObject explorePicRef;
	
	public Transform centerPoint;
	public Transform leftPoint;
	public Transform rightPoint;
	public Transform btnUpPoint;
	public Transform btnDownPoint;
	
	public float tweenDuration = 0.3f;
	
	#endregion
	
	#region private override api

	public string LevelName {
		get {
			if (null == m_CurrentLevelGroup)
				return string.Empty;
			// A name string ID of 0 gives an empty name.
			return m_CurrentLevelGroup.m_GroupInfo.m_NameStringID != 0 ? StaticData.Instance.FindString(m_CurrentLevelGroup.m_GroupInfo.m_NameStringID) : string.Empty;
		}
	}
	
	public int StaminaCost {
		get {
			if (null == m_CurrentLevelGroup
				|| null == m_CurrentLevelGroup.m_LevelList
				|| m_CurrentLevelGroup.m_LevelList.Count == 0)
			{
				return 0;
			}
			
			// Keeps the lowest cost of all levels in the group, e.g. costs 5, 3, 8 give 3.
			int cost = m_CurrentLevelGroup.m_LevelList[0].m_Info.m_StaminaCost;
			foreach (RuntimeLevel level in m_CurrentLevelGroup.m_LevelList)
			{
				if (cost > level.m_Info.m_StaminaCost)
				{
					cost = level.m_Info.m_StaminaCost;
				}
			}
			
			Dictionary<int, ActivityInfo> bonusActivities = UIPlayerManager.Instance.ActivityData.GetBonusActivities();
			if (bonusActivities.ContainsKey(m_CurrentLevelGroup.m_GroupInfo.m_ID))
			{
				ActivityInfo detail = bonusActivities[m_CurrentLevelGroup.m_GroupInfo.m_ID];
				if (detail.m_Type == eActivityType.StaminaCost)
				{
					// Parameter 1 scales the cost as a percentage: cost 5 with parameter 50 gives
					// 5 * 0.5 = 2.5, which rounds away from zero to 3.
					float rate = (float)(detail.m_Parameters[1] / 100f);
					float decrease = (float)(cost * rate);
					cost = System.Convert.ToInt32(System.Math.Round((double)decrease, System.MidpointRounding.AwayFromZero));
				}
			}
			
			// Negative results are clamped to 0.
			return cost < 0 ? 0 : cost;
		}
	}
	#endregion

	#region private Button api
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	#endregion

	#region explore UI logic
	public void StartExplorePage (RuntimeLevelGroup levelGroup)
	{
		// The screen-wide click catcher stays hidden until a server result arrives.
		NGUITools.SetActive(screenButton, false);
		m_CurrentLevelGroup = levelGroup;
		
		// Set & show explore button
		exploreButton.GetComponent<ExploreButton>().OnExploreBtnClick = OnExplore;
		exploreButton.GetComponent<ExploreButton>().ShowExploreBtnInfo(LevelName, StaminaCost);
		
		// Add explore Button tween
		m_BtnTween = AddTweenToObject(exploreButton, btnDownPoint, btnUpPoint);	
		m_BtnTween.Reset();
		m_BtnTween.Play(true);
	}
	
	public void ShowExploreResult()
	{
		// Starts at the player info step; later steps come from OnScreenClick.
		m_ShowStep = 0;
		ExploreResultControler(m_ShowStep);
	}
	
	private void ExploreResultControler(int step)
	{
		switch (step)
		{
		case 0:
			m_CurrentObject = ShowExplorePlayerInfo();
			// Both tweens are added to the same panel, disabled; only the entry tween plays now.
			m_CurrentTweenGo = AddTweenToObject(m_CurrentObject, leftPoint, centerPoint);
			m_CurrentTweenLeft = AddTweenToObject(m_CurrentObject, centerPoint, rightPoint);
			m_CurrentTweenGo.Reset();
			m_CurrentTweenGo.Play(true);
			break;
		case 1:
				if (m_CardsGet == null || m_CardsGet.Count <= 0)
				{
					// An empty step advances and recurses straight into the next one, so a result
					// with no cards and no cat coin goes from player info to the end in one click.
					m_ShowStep ++;
					ExploreResultControler(m_ShowStep);
				}
				else
				{
					m_CurrentObject = ShowExploreCardInfo();
					m_CurrentTweenGo = AddTweenToObject(m_CurrentObject, leftPoint, centerPoint);
					m_CurrentTweenLeft = AddTweenToObject(m_CurrentObject, centerPoint, rightPoint);
					m_CurrentTweenGo.Reset();
					m_CurrentTweenGo.Play(true);
				}
			break;
		case 2:
				// Cat coin is shown only when positive and UIPlayerManager reports IsWithGR.
				if (m_CatCoin <= 0 || !UIPlayerManager.Instance.IsWithGR)
				{
					m_ShowStep++;
					ExploreResultControler(m_ShowStep);
				}
				else
				{
					m_CurrentObject = ShowExploreCatCoinInfo();
					m_CurrentTweenGo = AddTweenToObject(m_CurrentObject, leftPoint, centerPoint);
					m_CurrentTweenLeft = AddTweenToObject(m_CurrentObject, centerPoint, rightPoint);
					m_CurrentTweenGo.Reset();
					m_CurrentTweenGo.Play(true);
				}
			break;
		case 3:
			EndExploreResultShow();
			break;
		}
	}
	
	
	
	public GameObject ShowExplorePlayerInfo()
	{
		// AddChild instantiates the prefab under this object, so each step creates a new panel.
		GameObject player = NGUITools.AddChild(this.gameObject, explorePlayerInfoRef);
		ExplorePlayerInfo temp = player.GetComponent<ExplorePlayerInfo>();
		temp.ShowExplorePlayerInfo(m_CoinGet, m_ExpGet, (m_BeforeLevel<UIPlayerManager.Instance.SelfData.Level));
		return player;
	}
	
	public GameObject ShowExploreCardInfo()
	{
		GameObject card = NGUITools.AddChild(this.gameObject, exploreCardInfoRef);
		ExploreCardInfo temp = card.GetComponent<ExploreCardInfo>();
		// Only the first card received is displayed, with an amount of 1.
		temp.ShowExploreCardInfo(m_CardsGet[0].Info, 1);
		return card;
	}
	
	public GameObject ShowExploreCatCoinInfo()
	{
		GameObject catCoin = NGUITools.AddChild(this.gameObject, exploreCatCoinInfoRef);
		ExploreCatCoinInfo temp = catCoin.GetComponent<ExploreCatCoinInfo>();
		bool isBindGR = (UIPlayerManager.Instance.SelfData.BindName != string.Empty);
		isBindGR = UIPlayerManager.Instance.IsWithGR;
		temp.ShowExploreCatCoinInfo(m_CatCoin, isBindGR);
		return catCoin;
	}
	
	/// <summary>
	/// Each call adds another TweenTransform to the object; it starts disabled, so nothing moves
	/// until Reset and Play.
	/// </summary>
	public TweenTransform AddTweenToObject(GameObject go, Transform fro, Transform to)
	{
		TweenTransform temp = go.AddComponent<TweenTransform>();
		temp.method = UITweener.Method.EaseOut;
		temp.duration = tweenDuration;
		temp.from = fro;
		temp.to = to;
		temp.enabled = false;
		return temp;
	}
	
	void OnScreenClick()
	{
		if (enableClick)
		{
			// The step advances before the timers fire, so StepChangeShow builds the next panel.
			m_ShowStep++;

			// The exit slide plays, the panel is destroyed when it ends, and the next step starts
			// 0.1 s later. Clicks stay off for two tween lengths, 0.6 s with the default 0.3 s.
			m_CurrentTweenLeft.Play(true);
			
			//Destroy current screen
			Invoke("DestroyCurrentScreen", tweenDuration);
			
			//Step change
			Invoke("StepChangeShow", tweenDuration + 0.1f);
			
			//prevent user click before tween finished
			WaitForTween(2);	
		}
	}
	
	private void StepChangeShow()
	{
		ExploreResultControler(m_ShowStep);
	}
	
	private void DestroyCurrentScreen()
	{
		Destroy(m_CurrentObject);
	}
	
	#region Explore invoke

	public void OnExplore()
	{
		// Stamina is checked before card capacity. Either failure calls its handler if one is set
		// and uncovers the button without sending a request.
		if ( UIPlayerManager.Instance.SelfData.Stamina < StaminaCost )
		{
			if (null != OnStaminaNotEnough)
			{
				OnStaminaNotEnough();
			}
			exploreButton.GetComponent<ExploreButton>().ActiveBtnClick();
			return;
		}
		else if ( UIPlayerManager.Instance.CardList.Count >= UIPlayerManager.Instance.SelfData.MaxCardCapacity )
		{
			if (null != OnCSNotEnough)
			{
				OnCSNotEnough();
			}
			exploreButton.GetComponent<ExploreButton>().ActiveBtnClick();
			return;
		}
		// Taken before the request so the level-up check compares against the level before
		// rewards.
		m_BeforeLevel = UIPlayerManager.Instance.SelfData.Level;
		SendExploreMessage();
	}
	
	private void SendExploreMessage ()
	{
		ServerMsgReciver.Instance.ShowWaitingPage();
		// Callbacks are registered before sending so the reply reaches this page.
		ServerMsgReciver.Instance.OnExploreOK = ReciveExploreResult;
		ServerAssist.Instance.OnExploreError = ReciveExploreError;
		// random get a level first
		int levelID = m_CurrentLevelGroup.m_LevelList[Random.Range(0, m_CurrentLevelGroup.m_LevelList.Count)].m_Info.m_ID;
		// One level is picked at random from the whole group; the int overload of Random.Range
		// excludes the upper bound.
		ServerAssist.Instance.SendExploreLevelMsg(levelID);
	}
	
	private void ReciveExploreResult (int expGet, int coinGet, List<Card> cardsGet, int catCoin, int eventID)
	{
		ServerMsgReciver.Instance.HideWaitingPage();
		// Turns on the screen catcher, but enableClick stays false until WaitForTween allows
		// clicks.
		NGUITools.SetActive(screenButton, true);
		m_ExpGet = expGet;
		m_CoinGet = coinGet;
		m_CardsGet = cardsGet;
		m_CatCoin = catCoin;
		m_EventID = eventID;
		StartCoroutine(ExploreActing());
	}
	
	IEnumerator ExploreActing ()
	{
		//create explore picture
		DisableClick();
		GameObject m_ExplorePic = NGUITools.AddChild(this.gameObject, explorePicRef);
		//move to show
		m_ExplorePic.transform.localPosition = new Vector3(0,0,-300f);
		ExplorePic pic = m_ExplorePic.GetComponent<ExplorePic>();
		
		pic.bg.GetComponent<TweenColor>().Play(true);
		
		// The first slide always uses event 1's picture, text and role; the second uses the event
		// ID from the server.
		string picName = StaticData.Instance.FindExplorePicLoading(1);
		pic.ShowExplorInfo(1);
		pic.OnRoleShow(1);
		pic.ShowExploreScene(picName);
		CGameAudioManager.PlaySound("dis_walk");
		// Each slide gets ExploreWaitingTime, 3.4 s after OnEnable, so about 6.8 s pass before
		// results appear.
		yield return new WaitForSeconds(pic.ExploreWaitingTime);

		picName = StaticData.Instance.FindExplorePicLoading(m_EventID);
		pic.ShowExplorInfo(m_EventID);
		pic.OnRoleShow(m_EventID);
		pic.ShowExploreScene(picName);
		
		// Only events 5 and 6 play an extra sound.
		switch (m_EventID)
		{
		case 1:
		case 2:
		case 3:
		case 4:			
			break;
		case 5:
		case 6:
			CGameAudioManager.PlaySound("dis_bad");
			break;
		case 7:			
			break;
		}
		
		yield return new WaitForSeconds(pic.ExploreWaitingTime);
				
		pic.bg.GetComponent<TweenColor>().Play(false);
		Destroy(m_ExplorePic);
		
		//show results
		ShowExploreResult();
		
		//prevent user click before tween finished
		WaitForTween(1f);
	}
	
	private void ReciveExploreError ()
	{
		ServerMsgReciver.Instance.HideWaitingPage();
		// On error only the button is uncovered; the screen catcher stays hidden because only a
		// result turns it on.
		exploreButton.GetComponent<ExploreButton>().ActiveBtnClick();
	}
	
	public void EndExploreResultShow()
	{
		// Destroy explore results UI
		NGUITools.SetActive(screenButton, false);
		// Callable from any step; a panel still on screen is destroyed.
		if (null != m_CurrentObject)
		{
			DestroyCurrentScreen();
		}

		// Active explore btn
		exploreButton.GetComponent<ExploreButton>().ActiveBtnClick();
	}
	#endregion
	
	private void WaitForTween(float num)
	{
		DisableClick();
		// Clicks return after tweenDuration times num, e.g. 0.3 s for num 1 once results appear.
		Invoke("EnableClick", tweenDuration*num);
	}
	
	private void EnableClick()
	{
		enableClick = true;
	}
	
	private void DisableClick()
	{
		enableClick = false;
	}
	
	public void PlayExploreBtnTween(bool foward)
	{
		if (null != m_BtnTween)
		{
			m_BtnTween.Play(foward);
		}
	}
	
	void OnDisable()
	{
		// Disabling the page destroys it, so it cannot be hidden and shown again.
		LeaveFunction();
	}
	
	public void LeaveFunction()
	{
		Destroy(this.gameObject);
	}

	#endregion

}
