/*
 * Runs a character-creation flow that moves through a fixed set of pages: name and invite-code
 * input, name confirmation, starter-card selection, then card confirmation, after which it sends
 * the create-player request. m_CurrentPage holds the visible page, and each move goes through the
 * LeavePage coroutine. That coroutine plays the outgoing page's exit animation, waits
 * TitleLeftMoveTime, deactivates that page, then activates and animates the next one.
 * ShowCreatPlayerPage must run before card selection, because ShowCardSelect reads the card list
 * it stores. Server replies come back through delegates assigned on ServerMsgReciver just before
 * each request is sent. The object destroys itself on finish, on back, and whenever it is
 * disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class CreatCharacterManager : MonoBehaviour {
    public UILabel creatInfo;
    public GameObject inputName;
    public UIInput input;
    public UIInput input2;
    public GameObject confirmName;
    public UILabel nameLabel;
    public GameObject cardSelect;
    public GameObject cardConfirm;
    public GameObject errorInvitationMsg;
    public GameObject NullInvitationMsg;
    /// <summary>
    /// Filled by index from m_cardInfo in ShowCardSelect; a button past the card count is not given
    /// card data there.
    /// </summary>
    public List<CreatPlayerCardButton> CreatPlayerCardButtons;
    public CreatPlayerCardButton confirmCard;
    public GameObject HP;
    public GameObject Attack;
    public GameObject Heal;
    public GameObject confirmLabel;
    public ObjectStringManager stringManager;

    /// <summary>
    /// Null until the first transition; LeavePage then skips the exit step and only shows the next
    /// page.
    /// </summary>
    private GameObject m_CurrentPage;
    private string m_PlayerName;
    /// <summary>
    /// Set by OnCardSelect from the tapped button and read by ShowCardConfirm, CreatPlayer and
    /// FormPlayerCard.
    /// </summary>
    private int m_cardID;
    /// <summary>
    /// Taken from input2 when the name is confirmed; OnCancelInputInvitationClick empties it, so
    /// CreatPlayer then sends an empty code.
    /// </summary>
    private string m_inviteCode;
    //脚本中使用卡牌数据,要用Info
    private List<CardInfo> m_cardInfo;

	/// <summary>
	/// Last result of the invitation-code check; it stays -1 until a server reply arrives, and only
	/// 0 passes CheckInvitationCode.
	/// </summary>
	private int _iErrorCode = -1; 

    public delegate void OnBack();
    /// <summary>
    /// Called by OnBackClick after logout and before this object is destroyed.
    /// </summary>
    public OnBack BackWorks;

    /// <summary>
    /// Cat object that CreatSelectCharCat places under cardConfirm; ShowCardConfirm destroys the
    /// previous one before spawning another.
    /// </summary>
    private GameObject catSFX;
	public delegate void FirstLoginEvent();
	/// <summary>
	/// Raised from OnCreatPlayerFinish when the server's first-login callback reaches this manager.
	/// </summary>
	public FirstLoginEvent OnFirstLogin = null;

    //點擊狀態
    private bool m_ClickState = false;

    //DestroyManager
    private void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    //Hide All Page
    private void HideAllPage()
    {
        // Deactivates these pages at once, without animation; inputName is not in this set and
        // keeps its state.
        NGUITools.SetActive(confirmName, false);
        NGUITools.SetActive(cardSelect, false);
        NGUITools.SetActive(cardConfirm, false);
        NGUITools.SetActive(errorInvitationMsg, false);
        NGUITools.SetActive(NullInvitationMsg, false);
    }

    //Show The Creat Player Page
    public void ShowCreatPlayerPage(List<CardInfo> cards)
    {
        //Language setting
        stringManager.ShowStringContent();

        // Stored so that ShowCardSelect can match card i to button i.
        m_cardInfo = cards;

        //Show Default Page
        ShowDefaultPage();
    }

    //Show Default Page
    public void ShowDefaultPage()
    {
        // Hides the other pages first, so that only the input page is left once its transition
        // runs.
        HideAllPage();
        ShowInputName();
    }

    //On Confirm Name
    private void OnConfirmName()
    {
        // Copies both fields now, so the confirm label and the create request use the text as it
        // was when confirmed.
        m_PlayerName = input.text;
        char[] input_str = m_PlayerName.ToCharArray();
        m_inviteCode = input2.text;

        string chinese = string.Empty;
        for (int i = 0; i < 6; i++)
        {
            if (i < input_str.Length)
            {
                chinese += input_str[i];
            }
            else
            {
                break;
            }
        }
        // Moves on only when the name field is non-empty; otherwise the current page stays.
        ShowConfirmName();
    }
    //檢查邀請碼
    private void OnNameInputOK()
    {
        // Goes to the server only with both a name and a code. A missing code leads to the no-code
        // prompt, and an empty name changes no page at all.
        if(input2.text != string.Empty && input.text != string.Empty)
        {
            // Assigned before sending so the reply reaches this instance; plain assignment drops
            // whichever handler was set before.
            ServerMsgReciver.Instance.OnValidateInvitationCode = GetValidateInvitationCode;
            ServerAssist.Instance.SendValidateInvitationCodeMsg(input2.text);
        }
        else
        {
            OnNullInvitationMsg();
        }
    }

    private void OnNullInvitationMsg()
    {
        // With an empty name the prompt is not shown and m_CurrentPage is left unchanged.
        if (input.text != string.Empty)
        {
            StartCoroutine(LeavePage(m_CurrentPage, NullInvitationMsg));
            m_CurrentPage = NullInvitationMsg;
        }
    }

    private void GetValidateInvitationCode(int iErrorCode)
    {
        _iErrorCode = iErrorCode;
        CheckInvitationCode();
    }

    private void CheckInvitationCode()
    {
        // Runs before the result check, so name and code are captured and the confirm page is
        // opened whatever the server answered.
        OnConfirmName();
        // Anything other than code 0 with a non-empty name, including the initial -1, ends on
        // errorInvitationMsg.
        if (_iErrorCode == 0 && input.text != string.Empty)
        {

        }
        else
        {
            StartCoroutine(LeavePage(m_CurrentPage, errorInvitationMsg));
            m_CurrentPage = errorInvitationMsg;
        }
    }

    private void OnNullInvitationOK()
    {
        // Goes back to the input page so a code can be typed in.
        StartCoroutine(LeavePage(m_CurrentPage, inputName));
        m_CurrentPage = inputName;
    }

    private void OnNullInvitationCancel()
    {
        // Goes on to name confirmation without sending the code to the server; it copies the
        // fields the same way OnConfirmName does.
        m_PlayerName = input.text;
        char[] input_str = m_PlayerName.ToCharArray();
        m_inviteCode = input2.text;
        string chinese = string.Empty;
        for (int i = 0; i < 6; i++)
        {
            if (i < input_str.Length)
            {
                chinese += input_str[i];
            }
            else
            {
                break;
            }
        }
        ShowConfirmName();
    }

    private void OnConfirmNameOK()
    {
        ShowCardSelect();
    }
    //返回輸入名字頁面
    private void OnConfirmNameCancel()
    {
        ShowInputName();
    }
    private void OnCardSelect(GameObject item)
    {
        // The gate is closed here and reopened only by ShowCardSelect.
        if (m_ClickState == true)
        {
            m_ClickState = false;
            m_cardID = item.GetComponent<CreatPlayerCardButton>().GetCardID();

            // The tapped button's character object is the one that gets the pulse animation.
            GameObject cat = item.GetComponent<CreatPlayerCardButton>().charObject;

            CGameAudioManager.PlaySound("Cat_3");

            // Removes any earlier TweenScale so the new one starts from the cat's current scale.
            TweenScale tween = cat.GetComponent<TweenScale>();

            if (tween != null)
            {
                Destroy(tween);
            }

            tween = cat.AddComponent<TweenScale>();
            tween.method = UITweener.Method.EaseIn;
            tween.duration = 0.2f;
            tween.from = cat.transform.localScale;
            // Scales up by 1.4 on every axis; for example, (1, 1, 1) grows to (1.4, 1.4, 1.4) over
            // 0.2 s.
            tween.to = new Vector3(cat.transform.localScale.x * 1.4f, cat.transform.localScale.y * 1.4f, cat.transform.localScale.z * 1.4f);

            tween.Reset();
            tween.Play(true);

            // TweenBack plays the tween in reverse after 0.2 s, so the cat is back at its old size
            // around the time the confirm page opens.
            StartCoroutine(TweenBack(tween));

            // Called by its method name after 0.4 s, so renaming ShowCardConfirm would silently
            // stop this call.
            Invoke("ShowCardConfirm", 0.4f);
        }        
    }

    private IEnumerator TweenBack(TweenScale tween)
    {
        if (tween != null)
        {
            // Waits exactly the forward duration before reversing, so the two halves do not
            // overlap.
            yield return new WaitForSeconds(tween.duration);
            tween.Play(false);
        }
    }

    private void OnCardConfirmOK()
    {
        CreatPlayer();
    }

    private void OnCardConfirmCancel()
    {
        ShowCardSelect();
    }
    //邀請碼資訊
    private void ShowInputName()
    {
        // Fetches a localized text by a fixed string ID and turns its "<br>" markers into line
        // breaks.
        string stLanguage = StaticData.Instance.FindString(803);
        stLanguage = stLanguage.Replace("<br>", "\n");

        creatInfo.text = stLanguage;

        StartCoroutine(LeavePage(m_CurrentPage, inputName));
        m_CurrentPage = inputName;
    }
    //確認名字頁面
    private void ShowConfirmName()
    {
        // An empty name leaves the page unchanged and does not update nameLabel.
        if (input.text != string.Empty)
        {
            nameLabel.text = m_PlayerName;
            StartCoroutine(LeavePage(m_CurrentPage, confirmName));
            m_CurrentPage = confirmName;
        }
    }
    //選擇卡牌頁面
    private void ShowCardSelect()
    {
        // Reopens the one-tap gate every time the select page is shown, including returns from the
        // confirm page.
        m_ClickState = true;

        for (int i = 0; i < CreatPlayerCardButtons.Count; ++i)
        {
            // Extra buttons keep whatever they already held, and cards beyond the button count are
            // not shown; the head ID is passed plus one, as a string.
            if (i < m_cardInfo.Count)
            {
                CreatPlayerCardButtons[i].ShowCardInfo(
                    m_cardInfo[i].ID,
                    (m_cardInfo[i].m_DisplayData.m_HeadID +1).ToString(),
                    StaticData.Instance.FindString(m_cardInfo[i].m_NameStringID));
            }
        }

        // Strips the leftover tweens from earlier selections, so the next tap builds a fresh one.
        for (int i = 0; i < CreatPlayerCardButtons.Count; ++i)
        {
            GameObject cat = CreatPlayerCardButtons[i].charObject;

            TweenScale tween = cat.GetComponent<TweenScale>();

            if (tween != null)
            {
                Destroy(tween);
            }
        }

        StartCoroutine(LeavePage(m_CurrentPage, cardSelect));
        m_CurrentPage = cardSelect;
    }
    //卡牌確認頁面
    private void ShowCardConfirm()
    {
        // Reads the card from StaticData by ID instead of from m_cardInfo.
        CardInfo card = StaticData.Instance.FindCardInfo(m_cardID);
        confirmCard.ShowCardInfo(
            card.ID,
            (card.m_DisplayData.m_HeadID + 1).ToString(),
            StaticData.Instance.FindString(card.m_NameStringID));
        ShowHP(card.m_HealthPoint);
        ShowAttack(card.m_AttackValue);
        ShowHeal(card.m_HPRecovery);
        // The card's localized name goes into the confirm sentence as well as onto the card.
        ShowConfirmLabel(StaticData.Instance.FindString(card.m_NameStringID));

        if (catSFX != null)
        {
            Destroy(catSFX);
        }

        StartCoroutine(LeavePage(m_CurrentPage, cardConfirm));
        // Both coroutines wait TitleLeftMoveTime, so the cat appears as the old page finishes
        // leaving.
        StartCoroutine(CreatSelectCharCat(card.ID));
        m_CurrentPage = cardConfirm;
    }

    //Show The Cat
    private IEnumerator CreatSelectCharCat(int cardID)
    {
        yield return new WaitForSeconds(UIAnimationControler.TitleLeftMoveTime);

        // Starts as a new empty GameObject; only the three card IDs below replace it with an
        // instantiated asset, so any other ID parents and positions this empty object.
        catSFX = new GameObject();

        if (cardID == 331)
        {
            catSFX = Instantiate(AssetModel.Instance.GetAsset("cat_01_2")) as GameObject;
        }
        else if (cardID == 405)
        {
            catSFX = Instantiate(AssetModel.Instance.GetAsset("cat_02_2")) as GameObject;
        }
        else if (cardID == 5)
        {
            catSFX = Instantiate(AssetModel.Instance.GetAsset("cat_03_2")) as GameObject;
        }

        // Parented under cardConfirm so the position and scale below are local to that page.
        catSFX.transform.parent = cardConfirm.transform;

        catSFX.transform.localPosition = new Vector3(300, -300, -33);

        catSFX.transform.localScale = new Vector3(500, 500, 1);

        // Hands the cat to the page's CreatConfirmChar component when the page has one.
        if (cardConfirm != null && cardConfirm.GetComponent<CreatConfirmChar>() != null)
        {
            cardConfirm.GetComponent<CreatConfirmChar>().charObject = catSFX;
        }
    }

    //Creat a New Player
    private void CreatPlayer()
    {
        // Keys are prefixed with the account string; for account "abc" the first key is
        // "abcNewPlayer". They are written before the request is sent.
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "NewPlayer", 1);
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "NewPlayerLevel", 1);
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "Stage", 0);
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "Part", 0);
        UIPlayerManager.Instance.NewPlayer = true;
		// The error handler is set, and the waiting page shown, before sending;
		// OnInputErrorInviteCode hides that waiting page again.
		ServerMsgReciver.Instance.OnErrorInviteCode = OnInputErrorInviteCode;
        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.CreatPlayerData(m_PlayerName, m_cardID, m_inviteCode);
        // Clearing the delegate before subscribing leaves OnCreatPlayerFinish as its only handler.
        ServerMsgReciver.Instance.OnFirstLogin = null;
        ServerMsgReciver.Instance.OnFirstLogin += OnCreatPlayerFinish;
    }
    //Form The Group For Test
    private void FormPlayerCard()
    {
        // Finds the owned card made from the chosen card info and puts its ID in slot 0 of the
        // group, adding an empty slot when the group has none.
        Card card = UIPlayerManager.Instance.CardList.Find(i => i.InfoID == m_cardID);
        List<string> cardGroup = UIPlayerManager.Instance.CardGroupID;
        if (cardGroup == null)
        {
            cardGroup = new List<string>();
        }
        if (cardGroup.Count == 0)
        {
            cardGroup.Add(string.Empty);
        }
            cardGroup[0] = card.ID;
        // Subscribed before sending, so this object destroys itself once the server reports the
        // data update finished.
        ServerMsgReciver.Instance.OnDataUpdateFinish += SelfDestory;
        ServerAssist.Instance.SendFormCardGroupMsg(cardGroup);
    }
    //Show the HP
    private void ShowHP(int hp)
    {
        HP.GetComponent<UILabel>().text = hp.ToString();
    }
    //Show the Attack
    private void ShowAttack(int attack)
    {
        Attack.GetComponent<UILabel>().text = attack.ToString();
    }
    //Show the Heal
    private void ShowHeal(int heal)
    {
        Heal.GetComponent<UILabel>().text = heal.ToString();
    }
    //Show Confirm Label
    private void ShowConfirmLabel(string name)
    {
        // Fills the card name into a localized template at its "<$t>" placeholder.
        string stLanguage = StaticData.Instance.FindString(810);

        stLanguage = stLanguage.Replace("<$t>", name);

        confirmLabel.GetComponent<UILabel>().text = stLanguage;
    }
    //Creat Player OK
    private void OnCreatPlayerOK()
    {
        // Has the same effect as OnCardConfirmOK.
        CreatPlayer();
    }
	
	private void OnInputErrorInviteCode()
    {
		// Removes the waiting page that CreatPlayer showed, then moves to the error page.
		ServerMsgReciver.Instance.HideWaitingPage();
        StartCoroutine(LeavePage(m_CurrentPage, errorInvitationMsg));
        m_CurrentPage = errorInvitationMsg;
    }

    private void OnBackInputInvitationClick()
    {
        StartCoroutine(LeavePage(m_CurrentPage, inputName));
        m_CurrentPage = inputName;
    }

    private void OnCancelInputInvitationClick()
    {
        // With the code cleared, the flow goes back to name confirmation, and a later CreatPlayer
        // sends an empty code.
        m_inviteCode = string.Empty;
        HideAllPage();
        StartCoroutine(LeavePage(m_CurrentPage, confirmName));
        m_CurrentPage = confirmName;
    }

    //On Back Click
    private void OnBackClick()
    {
        // Order: log out, run BackWorks, then destroy this object and the spawned cat.
        CAccount.Logout();

        if (BackWorks != null)
        {
            BackWorks();
        }

        SelfDestory();
        Destroy(catSFX);
    }
    //Creat Player Cancel
    private void OnCreatPlayerCancel()
    {
        ShowCardSelect();
    }
    //Creat Player Finsih
    private void OnCreatPlayerFinish()
    {
        // Passes first login on to the owner before this object is destroyed.
        if (OnFirstLogin != null)
        {
            OnFirstLogin();
        }
        SelfDestory();
    }

    private void OnDisable()
    {
        // Any deactivation destroys the object, so this manager cannot be hidden and shown again.
        SelfDestory();
    }

    private void SelfDestory()
    {
        Destroy(this.gameObject);
    }

    private IEnumerator LeavePage(GameObject go, GameObject next)
    {
        if (go != null)
        {

            // The exit animation is chosen by which page component is present, checked in this
            // order; a page with none of them is only deactivated after the wait.
            if (go.GetComponent<CreatConfirmName>() != null || go.GetComponent<CreatConfirmChar>() != null)
            {
                if (go.GetComponent<CreatConfirmName>() != null)
                {
                    go.GetComponent<CreatConfirmName>().PlayCreatConfirmName(false);
                }
                else
                {
                    go.GetComponent<CreatConfirmChar>().PlayCreatConfirmChar(false);
                }
            }
            else if (go.GetComponent<CreatInputPage>() != null || go.GetComponent<CreatSelectChar>() != null)
            {
                if (go.GetComponent<CreatInputPage>() != null)
                {
                    go.GetComponent<CreatInputPage>().PlayeCreatInputPage(false);
                }
                else
                {
                    go.GetComponent<CreatSelectChar>().PlayCreatSelectChar(false);
                }
            }

            // The wait also runs for pages with no animation, so every transition takes the same
            // time.
            yield return new WaitForSeconds(UIAnimationControler.TitleLeftMoveTime);

            NGUITools.SetActive(go, false);
        }

        // Activated before its enter animation is started; next must not be null.
        NGUITools.SetActive(next, true);

        if (next.GetComponent<CreatConfirmName>() != null || next.GetComponent<CreatConfirmChar>() != null)
        {
            if (next.GetComponent<CreatConfirmName>() != null)
            {
                next.GetComponent<CreatConfirmName>().PlayCreatConfirmName(true);
            }
            else
            {
                next.GetComponent<CreatConfirmChar>().PlayCreatConfirmChar(true);
            }
        }
        else if (next.GetComponent<CreatInputPage>() != null || next.GetComponent<CreatSelectChar>() != null)
        {
            if (next.GetComponent<CreatInputPage>() != null)
            {
                next.GetComponent<CreatInputPage>().PlayeCreatInputPage(true);
            }
            else
            {
                next.GetComponent<CreatSelectChar>().PlayCreatSelectChar(true);
            }
        }
    }
}
