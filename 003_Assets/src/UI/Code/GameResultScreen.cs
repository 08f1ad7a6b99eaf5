/*
 * Shows the end-of-battle result and runs the revive or give-up choice after a loss.
 * ShowGameResult fades in a black screen and shows the win or lose label and effect after 1 s. It
 * enables input after 2 s and calls OnPress itself at 14 s. On a win, OnPress ends through
 * WinFinishFunction. On a loss it opens the revival panel, where reviving either pays gold or
 * leads to buying gold, and giving up ends the mission. GameResultFinish uses m_battleResult and
 * m_Revival to pick which delegate to call.
 */
using UnityEngine;
using Game;
using System.Linq;

public class GameResultScreen : MonoBehaviour {
	public delegate void OnWinFinish();
	public delegate void OnGiveUp();
	public delegate void OnRevial();

	public GameObject gameResult;
	public UISprite gameSprite;
	public GameObject revival;
	public GameObject notEnoughGold;
	public GameObject giveUp;
	public GameObject blackScreen;
	public GameObject uiMsgBoxRef;
	public GameObject battleBuyGoldPref;
	public GameObject tips;

	public OnWinFinish WinFinishFunction;
	public OnGiveUp GiveUpFunction;
	public OnRevial RevialFunction;

	public UITweenPlayer tweenPlayer;

	public ObjectStringManager stringManager;

	public int PlayerGold
	{
		// Read from the player data each time it is used, so it reflects gold bought during this
		// screen.
		get{return UIPlayerManager.Instance.SelfData.GoldCoin;}
	}

	#region Members

	GameObject sfx = null;
	private string winSFX = "win";
	private string loseSFX = "lose";
	UIButtonMessage bm;

	GameObject m_CurrentTarget;

	/// <summary>
	/// Set by SetRevivalInfo when the battle is lost. OnRevival checks gold against it, and the
	/// buy-gold message shows it.
	/// </summary>
	int m_RevivalGold = 0;
    /// <summary>
    /// Set true only by ShowGameWinLabel and OnBattleWin. Otherwise it stays false, which OnPress
    /// and GameResultFinish treat as a loss.
    /// </summary>
    private bool m_battleResult = false;

	private bool m_Revival = false;
	private GameObject _currentUIMsgBox;
	private GameObject _currentBattleBuyGoldPage;
	#endregion
	
	// Use this for initialization
	void Start () {
		InactiveClickPreventer();
		HideNotEnoughGold();
		bm = GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		// Input stays disabled until EnablePressMessage, so taps during the result animation are
		// ignored.
		bm.enabled = false;
		gameSprite.gameObject.active = false;
		NGUITools.SetActive(gameResult, false);
		NGUITools.SetActive(blackScreen, false);
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public void ShowGameResult(bool result)
	{

		stringManager.ShowStringContent();

		NGUITools.SetActive(blackScreen, true);
		if (result)
		{
			Invoke("ShowGameWinLabel", 1.0f);
		}
		else
		{
			// The revival cost text is prepared and the loss is sent before the lose label
			// appears.
			SetRevivalInfo();
			ServerAssist.Instance.SendLoseLevelMsg();
			Invoke("ShowGameFailLabel", 1.0f);
		}

		ActiveClickPreventer();
		// Fades the black screen from transparent to 90% opacity, starting after 0.5 s and lasting
		// 0.7 s.
		TweenColor color = blackScreen.AddComponent<TweenColor>();
		color.from = new Color(1, 1, 1, 0);
		color.to = new Color(1, 1, 1, 0.9f);
		color.delay = 0.5f;
		color.duration = 0.7f;

		Invoke("EnablePressMessage", 2f);

		// Advances the screen on its own after 14 s. OnPress does nothing if the player already
		// pressed, because the first press disables input.
		Invoke("OnPress", 14.0f);
	}

	void ShowBuyGoldMessage()
	{

		// A message box is created only while none is recorded in _currentUIMsgBox.
		if (_currentUIMsgBox == null)
		{
			UIMessageBoxInfo nMsgInfo = new UIMessageBoxInfo();
			nMsgInfo.title = StaticData.Instance.FindString(328);

			string roundStr = StaticData.Instance.FindString(355);
			roundStr = roundStr.Replace("<br>", "\n");
			roundStr = roundStr.Replace("<$t>", "_");
			string[] strings = roundStr.Split('_');

			// Template 355 has its "<br>" turned into line breaks and its two markers filled with
			// the cost and the gold held. Cost 50 and gold 20 give strings[0] + "50" + strings[1]
			// + "20" + strings[2].
			string inStr = strings[0] + m_RevivalGold.ToString() + strings[1] + PlayerGold.ToString() + strings[2];
			nMsgInfo.inforation = inStr;
			nMsgInfo.chechInfo = string.Empty;
			nMsgInfo.warningInfo = StaticData.Instance.FindString(330);
			nMsgInfo.isSingle = false;

			
			nMsgInfo.okBthstring = StaticData.Instance.FindString(110);
			nMsgInfo.cancelBtnstring = StaticData.Instance.FindString(108);
			
			GameObject all = NGUITools.AddChild(gameObject, uiMsgBoxRef);
			UIMessageBox message = all.GetComponent<UIMessageBox>();
            // OK opens the gold purchase list. Cancel brings back the revival panel.
            message.OKFunction = OnBuyGoldClick;
            message.CancelFunction = ShowRevival;
			message.ShowMesageBox(nMsgInfo);
			_currentUIMsgBox = all;
		}
	}

	void ShowBuyGoldList()
	{
		if (_currentBattleBuyGoldPage == null)
		{
			GameObject buyGoldInstance = NGUITools.AddChild(gameObject, battleBuyGoldPref);
			
			// Leaving the gold list returns to the revival panel.
			buyGoldInstance.GetComponent<BattleGoldList>().OnBackFN = ShowRevival;
			buyGoldInstance.transform.localPosition = new Vector3(0,0,-10);
			_currentBattleBuyGoldPage = buyGoldInstance;
		}
	}

    public void EndShow()
    {
        if (m_CurrentTarget != null)
        {
            _HideTargetObject(m_CurrentTarget, string.Empty);
            m_CurrentTarget = null;
        }
        InactiveClickPreventer();
    }
    
    #region GameResult

    public void EnablePressMessage()
    {
        bm.enabled = true;
    }

	void ShowGameWinLabel()
	{
		NGUITools.SetActive(gameResult, true);
		sfx = (GameObject)Instantiate(AssetModel.Instance.GetAsset(winSFX));
		sfx.transform.parent = transform;
		sfx.transform.localPosition = new Vector3();
        m_battleResult = true;
		tips.SetActive(true);
	}

	void ShowGameFailLabel()
	{
		NGUITools.SetActive(gameResult, true);
		sfx = (GameObject)Instantiate(AssetModel.Instance.GetAsset(loseSFX));
		sfx.transform.parent = transform;
		Vector3 pos;
		pos = new Vector3();
		pos.y = 10;
		sfx.transform.localPosition = pos;
		tips.SetActive(false);
	}

	/// <summary>
	/// Called by the button message or by the 14 s Invoke. It turns input off first, so it acts
	/// only once.
	/// </summary>
	public void OnPress()
	{
		if (bm.enabled)
        {
            bm.enabled = false;
            if (m_battleResult)
            {
                OnBattleWin();
            }
            else
            {
                // After a loss, the lose effect is removed before the revival panel opens. After a
                // win, the effect stays.
                Destroy(sfx);
                sfx = null;
                ShowRevival();
            }
            NGUITools.SetActive(gameResult, false);
        }
    }
    #endregion
    
    void ShowRevival()
    {
        if (m_CurrentTarget != null )
        {
            _HideTargetObject(m_CurrentTarget, "ShowRevival");
            m_CurrentTarget = null;
        }
        else
        {
            _PlayTween(revival, 0, string.Empty);
            m_CurrentTarget = revival;
        }
    }

	void ShowGiveUp()
	{
		if (m_CurrentTarget != null )
		{
			_HideTargetObject(m_CurrentTarget, "ShowGiveUp");
			m_CurrentTarget = null;
		}
		else
		{
			_PlayTween(giveUp, 0, string.Empty);
			m_CurrentTarget = giveUp;
		}
	}

	void SetGoldNumber()
    {
        int playerGold = UIPlayerManager.Instance.SelfData.GoldCoin;
        TextValueController tvc = revival.GetComponent<TextValueController>();
        
        tvc.SetValue(playerGold);
    }

    /// <summary>
    /// Uses the revival panel's displayed text as the template. Its first marker is replaced by the
    /// level's revival cost, and that text is written back. The text needs at least one
    /// "&lt;$t&gt;" marker.
    /// </summary>
    void SetRevivalInfo()
    {
        int playerGold = UIPlayerManager.Instance.SelfData.GoldCoin;
        int levelID = UIPlayerManager.Instance.MissionResult.m_InfoID;
        int revivalCost = StaticData.Instance.FindLevelInfo(levelID).m_RevivalGoldCost;

		m_RevivalGold = revivalCost;

        TextValueController tvc = revival.GetComponent<TextValueController>();
        string str = tvc.GetCurrentTextValue();
        str = str.Replace("<br>", "\n");
        str = str.Replace("<$t>", "_");
        string[] strs = str.Split('_');
        string mStr = strs[0] + revivalCost.ToString() + strs[1];
        tvc.SetValue(mStr);
    }

    void _PlayTween(GameObject target, int playGroup, string callwhenFinish)
    {
        tweenPlayer.tweenTarget = target;
		tweenPlayer.eventReceiver = gameObject;
		tweenPlayer.callWhenFinished = callwhenFinish;
        tweenPlayer.PlayTweenGroup(playGroup);
    }

    void _PlayTween(GameObject target, int playGroup, GameObject eventReciver, string callwhenFinish)
    {
        tweenPlayer.tweenTarget = target;
        tweenPlayer.eventReceiver = eventReciver;
        tweenPlayer.callWhenFinished = callwhenFinish;
        tweenPlayer.PlayTweenGroup(playGroup);
    }

    void _HideTargetObject(GameObject target, string callWhenFinish)
    {
        _PlayTween(target, 1, callWhenFinish);
    }


    void ActiveClickPreventer()
    {
        BoxCollider m_ClickPrivent = gameObject.GetComponent<BoxCollider>();
        m_ClickPrivent.enabled = true;
    }

    void InactiveClickPreventer()
    {
        BoxCollider m_ClickPrivent = gameObject.GetComponent<BoxCollider>();
        m_ClickPrivent.enabled = false;
    }


    void OnBattleWin()
    {
        m_battleResult = true;
        GameResultFinish();
    }

    void OnBattleFail()
    {
        m_battleResult = false;
    }

    void OnRevival()
    {
        // With enough gold, the finish handler is set up before the purchase is sent.
        // GameResultFinish then runs when the server data update completes, with m_Revival already
        // true.
        if (UIPlayerManager.Instance.SelfData.GoldCoin >= m_RevivalGold)
        {
            m_Revival = true;

            _OnRevivalFinishWork();
            ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.Revive);
        }
        else
        {
			// Without enough gold, the open panel is hidden. Its finish callback then opens the
			// buy-gold message.
			_HideTargetObject(m_CurrentTarget, "ShowBuyGoldMessage");
        }
    }

    void OnGiveUpMission()
    {
        m_Revival = false;
        GameResultFinish();
    }

    void OnBuyGoldClick()
    {
        ShowBuyGoldList();
    }
    #region batch work

     /// <summary>
     /// A win, a revival or a give-up each get their own waiting-page handling and delegate. The
     /// waiting page is skipped when IsWithGR is set. A revival clears the waiting page and the
     /// black screen so play can continue. The open panel is hidden afterwards in every case.
     /// </summary>
     void GameResultFinish()
    {
        if (m_battleResult)
        {

            if (!UIPlayerManager.Instance.IsWithGR)
            {
                ServerMsgReciver.Instance.ShowWaitingPage();
            }
            if (WinFinishFunction != null)
            {
                WinFinishFunction.Invoke();
            }
        }
        else
        {
            if (m_Revival)
            {
                ServerMsgReciver.Instance.HideWaitingPage();
                if (RevialFunction != null)
                {
                    RevialFunction.Invoke();
                }
                NGUITools.SetActive(blackScreen, false);

            }
            else
            {
                if (!UIPlayerManager.Instance.IsWithGR)
                {
                    ServerMsgReciver.Instance.ShowWaitingPage();
                }
                if (GiveUpFunction != null)
                {
                    GiveUpFunction.Invoke();
                }
            }
        }

        InactiveClickPreventer();
        _HideTargetObject(m_CurrentTarget, string.Empty);
        InactiveClickPreventer();
    }

    void HideNotEnoughGold()
    {
        NGUITools.SetActive(notEnoughGold, false);
    }

    void ShowNotEnoughGold()
    {
        NGUITools.SetActive(notEnoughGold, true);
    }

    void _OnRevivalFinishWork()
    {
        // Clearing the handler first makes GameResultFinish the only one called when the data
        // update finishes.
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;

        ServerMsgReciver.Instance.OnDataUpdateFinish += GameResultFinish;
        ServerMsgReciver.Instance.ShowWaitingPage();
    }
	

    #endregion
    void TestData()
	{
		WinFinishFunction += FailTest;
		ShowGameResult(true);
	}

	void FailTest()
	{
		Debug.Log("Revival!");
	}
}
