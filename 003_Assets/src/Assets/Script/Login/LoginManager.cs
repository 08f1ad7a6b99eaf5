/*
 * Drives the login flow from the enter screen, through login, account creation or fast login, to
 * the announcement, daily bonus and main screen. Each login path starts a timeout, shows the
 * waiting page and sends the request. It also replaces the OnDataUpdateFinish and OnFirstLogin
 * handlers on ServerMsgReciver, so the server's answer decides between the announcement and
 * character creation. CAccount results come back through ISAccountEventReciver, which stops
 * timeouts, shows failure boxes and writes credentials and tokens to PlayerPrefs. Those saved keys
 * pick the path OnEnterPageClick takes next time.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Game;
using UnityEngine;

// manager the flow of pages
public class LoginManager : MonoBehaviour
{
    public GameObject manager;
    public GameObject accountInput; // temporary for demo log-in page
    public GameObject enterPage;
    public GameObject enterPageLabel;
    public GameObject creatCharactorPage;
    public GameObject loginPagePref;
    public GameObject createAccountPagePref;
    public GameObject isAccountLoginPagePref;
    public GameObject uiMsgBox;
    public GameObject announcementRef;
    public GameObject dailyBonusRef;
    /// <summary>
    /// The character creation page instance, kept so DestoryCreatCharPage can remove it.
    /// </summary>
    private GameObject m_CreatPage;

    private List<GameObject> m_GenerateObjects;

    /// <summary>
    /// Live page instances. Each Show method creates its page only while the field is null, and
    /// ShowLoginPage destroys and clears the other two.
    /// </summary>
    private GameObject _currentLoginPage;
    private GameObject _currentCreateAccountPage;
    private GameObject _currentISAccountLoginPage;
    /// <summary>
    /// The open message box. While it exists, no other box is shown. Unity's null check treats a
    /// destroyed box as null, so a new box can open once the old one is gone.
    /// </summary>
    private GameObject _currentUIMsgBox;
    /// <summary>
    /// Credentials of the pending request, held until LoginSuccess stores them.
    /// </summary>
    private string m_ISAccount;
    private string m_ISPass;
    /// <summary>
    /// When true, a successful PelvoNo login writes the account and password to PlayerPrefs.
    /// Registration turns it on, and the account login page toggles it.
    /// </summary>
    private bool m_SaveAccount = false;

    // Use this for initialization
    void Start()
    {
        // Subscribed before any request is sent, so every login and register result reaches this
        // manager.
        CAccount.eventHandler += ISAccountEventReciver;
        m_GenerateObjects = new List<GameObject>();

        if (enterPageLabel != null && enterPageLabel.GetComponent<UILabel>() != null)
        {
            enterPageLabel.GetComponent<UILabel>().text = "Ver." + ServerInterface.Version();
        }

        Debug.Log("CommonData.ReadyForKey();");
        CommonData.ReadyForKey();

        Debug.Log("AndroidStoreManger.Initialize");
        // afterSetup only logs.
        AndroidStoreManger.Initialize(afterSetup);
    }

    private void afterSetup()
    {
        Debug.Log("Start query product items...");
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Creates a random 32-hex-digit password on first use and stores it, so every later fast login
    /// sends the same one.
    /// </summary>
    string FastLoginIs520Password()
    {
        string result = PlayerPrefs.GetString("is520FastPassword");
        if (String.IsNullOrEmpty(result))
        {
            result = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString("is520FastPassword", result);
        }
        return result;
    }

    /// <summary>
    /// Returns empty until a login reply has supplied a uid, which AfterLoginSuccessForIs520Fast
    /// stores. After that, the account is the uid plus a fixed domain suffix.
    /// </summary>
    string FastLoginIs520Account()
    {
        string uid = PlayerPrefs.GetString("is520FastUid");
        if (String.IsNullOrEmpty(uid))
        {
            return String.Empty;
        }

        string result = uid + "@dorvinex.com";
        return result;
    }

    // fast log in version
    void FastLogin()
    {
        // Cleared so that LoginSuccess records no account name for a fast login.
        m_ISAccount = null;
        SetLoginTimeOut();

        DeleteNewPlayerTeaching();

        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.Login(CAccount.eType.PelvoNoFastNew, FastLoginIs520Account(), FastLoginIs520Password());

        // Handlers are reset before adding, so only the handlers of the current login path run.
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += LeaveLoginPageToAnnouncement;

        ServerMsgReciver.Instance.OnFirstLogin = null;
        ServerMsgReciver.Instance.OnFirstLogin += LeaveLoginPageToCreatPlayer;
    }

    // PC demo log-in version, now for temporary use
    void OnEnterGame()
    {
        // Reads the typed account name. The password sent is a fixed literal.
        UIInput inputAccount = accountInput.GetComponent<UIInput>();
        string account = inputAccount.label.text;
        UIPlayerManager.Instance.AccountStr = account;
        ServerAssist.Instance.SetAccount(account, Game.EAccountKind.Name);

        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.Login(CAccount.eType.Name, account, "Local12345");

        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        // A new player skips the announcement, because ShowFirstLoginScreen points the data-update
        // handler at the main screen instead.
        if (!UIPlayerManager.Instance.NewPlayer)
        {
            ServerMsgReciver.Instance.OnDataUpdateFinish += LeaveLoginPageToAnnouncement;
        }
        else
        {
            ShowFirstLoginScreen();
        }

        ServerMsgReciver.Instance.OnFirstLogin = null;
        ServerMsgReciver.Instance.OnFirstLogin += LeaveLoginPageToCreatPlayer;
    }

    void OnISEnterGame(string account)
    {
        UIPlayerManager.Instance.AccountStr = account;
        ServerAssist.Instance.SetAccount(account, Game.EAccountKind.Name);

        ServerMsgReciver.Instance.ShowWaitingPage();
        // Logs in with the given account and an empty password.
        ServerAssist.Instance.Login(CAccount.eType.DeviceID, account, string.Empty);

        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += LeaveLoginPageToAnnouncement;

        ServerMsgReciver.Instance.OnFirstLogin = null;
        ServerMsgReciver.Instance.OnFirstLogin += LeaveLoginPageToCreatPlayer;
    }

    // click to leave "enter page" and go to the following pages
    void OnEnterPageClick()
    {
        // Clicks are ignored until the preloaded assets are ready.
        if (!StaticData.Instance.GamePreloadAssetLoaded)
        {
            return;
        }

        ITapjoyAD.HideAD();

        // A saved account and password take priority over the fast-login marker. With neither, the
        // login page opens.
        if (PlayerPrefs.HasKey("PlayerAccount") && PlayerPrefs.HasKey("PlayerPassword"))
        {
            HideEnterPage();
            string account = PlayerPrefs.GetString("PlayerAccount");
            string password = PlayerPrefs.GetString("PlayerPassword");
            OnLoginISAccount(account, password);
        }
        else if (PlayerPrefs.HasKey("FastLoginUser"))
        {
           FastLogin();
        }
        else
        {
            ShowLoginPage();
        }
    }

    public void HideEnterPage()
    {
        // Unloads the enter page's texture before hiding the page. The object is found by its
        // scene name, and nothing is unloaded if it or its texture is missing.
        GameObject enterPageTexture = GameObject.Find("Sprite (EnterPage)");
        if (enterPageTexture && enterPageTexture.GetComponent<UITexture>())
        {
            Texture loadedTexture = enterPageTexture.GetComponent<UITexture>().mainTexture;
            if (loadedTexture)
            {
                Resources.UnloadAsset(loadedTexture);
            }
        }
        NGUITools.SetActive(enterPage, false);
    }

    void DeleteEnterPage()
    {
        UnityEngine.Object.Destroy(enterPage);
        enterPage = null;

        // Forces a collection right after the enter page is destroyed.
        System.GC.Collect();
    }

    public void ShowCreatCharPage()
    {
        // The starting cards offered on character creation, looked up by fixed card ids.
        List<CardInfo> myCards = new List<CardInfo>();
        myCards.Add(StaticData.Instance.FindCardInfo(331));
        myCards.Add(StaticData.Instance.FindCardInfo(405));
        myCards.Add(StaticData.Instance.FindCardInfo(5));

        // Hides the components that receive HideALLCompoent. Without a receiver, the message is
        // ignored.
        gameObject.SendMessage("HideALLCompoent", gameObject, SendMessageOptions.DontRequireReceiver);
        GameObject creatCharPage = NGUITools.AddChild(gameObject, creatCharactorPage);
        creatCharPage.GetComponent<CreatCharacterManager>().ShowCreatPlayerPage(myCards);
        creatCharPage.GetComponent<CreatCharacterManager>().BackWorks = ShowLoginPage;
        // Back returns to the login page. Finishing creation routes the next data update to the
        // main screen.
        creatCharPage.GetComponent<CreatCharacterManager>().OnFirstLogin = ShowFirstLoginScreen;
        m_CreatPage = creatCharPage;

        PlayerPrefs.SetInt("NewPlayer", 1);
    }

    public void ShowFirstLoginScreen()
    {
        // Replaces any pending data-update handler, so once data arrives the main screen loads
        // directly, without the announcement and daily bonus.
        UIPlayerManager.Instance.AlreadyInScreen = true;

        UIManager uiManager = manager.GetComponent<UIManager>();
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += uiManager.LoadMainScreen; 
    }

    public void DestoryCreatCharPage()
    {
        if (m_CreatPage != null)
        {
            Destroy(m_CreatPage);
        }
    }

    /// <summary>
    /// Returns to the login page from any other page. It hides the enter page, destroys the
    /// create-account and account-login pages, and creates the login page only if none exists yet.
    /// </summary>
    public void ShowLoginPage()
    {
        ITapjoyAD.HideAD();
        HideEnterPage();

        if (_currentCreateAccountPage != null)
        {
            Destroy(_currentCreateAccountPage);
            _currentCreateAccountPage = null;
        }
        if (_currentISAccountLoginPage != null)
        {
            Destroy(_currentISAccountLoginPage);
            _currentISAccountLoginPage = null;
        }
        if (_currentLoginPage == null)
        {
            GameObject loginPage = NGUITools.AddChild(gameObject, loginPagePref);
            LoginPage loginPageComponent = loginPage.GetComponent<LoginPage>();
            // The login page's three buttons start fast login, or move to account creation or
            // account login.
            loginPageComponent.OnfastBtnFN = FastLogin;
            loginPageComponent.OnCreatBtnFN = LeaveLoginPageToCreatAccount;
            loginPageComponent.OnISBtnFN = LeaveLoginPageToAccountLogin;
            _currentLoginPage = loginPage;
        }
    }

    public void ShowCreatAccountPage()
    {
        if (_currentCreateAccountPage == null)
        {
            GameObject creatAccountPage = NGUITools.AddChild(gameObject, createAccountPagePref);
            CreatAccountPage createAccountPageComponent = creatAccountPage.GetComponent<CreatAccountPage>();
            // An unchecked contract box shows a message box, cancel returns to the login page, and
            // register sends the form to OnRegisterISAccount.
            createAccountPageComponent.OnCheckBoxFalseFN = ShowContractNotCheckMsgBox;
            createAccountPageComponent.OnCancelFN = ShowLoginPage;
            createAccountPageComponent.OnRegister = OnRegisterISAccount;
            _currentCreateAccountPage = creatAccountPage;
        }
    }

    public void ShowISAccountLoginPage()
    {
        if (_currentISAccountLoginPage == null)
        {
            GameObject isAccountLoginPage = NGUITools.AddChild(gameObject, isAccountLoginPagePref);
            AccountLoginPage isAccountLoginPageComponent = isAccountLoginPage.GetComponent<AccountLoginPage>();
            isAccountLoginPageComponent.OnCancelFN = ShowLoginPage;
            // OnISLogin sends the typed credentials. OnAccountSave sets whether they are saved
            // after a successful login.
            isAccountLoginPageComponent.OnISLogin = OnLoginISAccount;
            isAccountLoginPageComponent.OnAccountSave = OnSaveAccount;
            _currentISAccountLoginPage = isAccountLoginPage;
        }
    }

    // leaving "login page" and use delegate to decide where to go
    public void LeaveLoginPageToAnnouncement()
    {
        // When the login page exists, it runs its own LeaveFunction and calls the target
        // afterward; otherwise the target page is shown at once. The Leave methods below repeat
        // this pattern for the create-account and account-login pages.
        if (_currentLoginPage != null && _currentLoginPage.GetComponent<LoginPage>() != null)
        {
            _currentLoginPage.GetComponent<LoginPage>().LeaveFunction(ShowAnnouncement);
        }
        else
        {
            ShowAnnouncement();
        }
    }

    public void LeaveLoginPageToCreatPlayer()
    {
        if (_currentLoginPage != null && _currentLoginPage.GetComponent<LoginPage>() != null)
        {
            _currentLoginPage.GetComponent<LoginPage>().LeaveFunction(ShowCreatCharPage);
        }
        else
        {
            ShowCreatCharPage();
        }
    }

    public void LeaveLoginPageToCreatAccount()
    {
        if (_currentLoginPage != null && _currentLoginPage.GetComponent<LoginPage>() != null)
        {
            _currentLoginPage.GetComponent<LoginPage>().LeaveFunction(ShowCreatAccountPage);
        }
        else
        {
            ShowCreatAccountPage();
        }
    }

    public void LeaveLoginPageToAccountLogin()
    {
        if (_currentLoginPage != null && _currentLoginPage.GetComponent<LoginPage>() != null)
        {
            _currentLoginPage.GetComponent<LoginPage>().LeaveFunction(ShowISAccountLoginPage);
        }
        else
        {
            ShowISAccountLoginPage();
        }
    }

    public void LeaveCreatAccPageToAnnouncement()
    {
        if (_currentCreateAccountPage != null && _currentCreateAccountPage.GetComponent<CreatAccountPage>() != null)
        {
            _currentCreateAccountPage.GetComponent<CreatAccountPage>().LeaveFunction(ShowAnnouncement);
        }
        else
        {
            ShowAnnouncement();
        }
    }

    public void LeaveCreatAccPageToCreatPlayer()
    {
        if (_currentCreateAccountPage != null && _currentCreateAccountPage.GetComponent<CreatAccountPage>() != null)
        {
            _currentCreateAccountPage.GetComponent<CreatAccountPage>().LeaveFunction(ShowCreatCharPage);
        }
        else
        {
            ShowCreatCharPage();
        }
    }

    public void LeaveAccountLoginPageToAnnouncement()
    {
        if (_currentISAccountLoginPage != null && _currentISAccountLoginPage.GetComponent<AccountLoginPage>() != null)
        {
            _currentISAccountLoginPage.GetComponent<AccountLoginPage>().LeaveFunction(ShowAnnouncement);
        }
        else
        {
            ShowAnnouncement();
        }
    }

    public void LeaveAccountLoginPageToCreatPlayer()
    {
        if (_currentISAccountLoginPage != null && _currentISAccountLoginPage.GetComponent<AccountLoginPage>() != null)
        {
            _currentISAccountLoginPage.GetComponent<AccountLoginPage>().LeaveFunction(ShowCreatCharPage);
        }
        else
        {
            ShowCreatCharPage();
        }
    }

    public void ShowAnnouncement()
    {
        // Removes itself from OnDataUpdateFinish in case it was added, so a later data update does
        // not open a second announcement.
        ServerMsgReciver.Instance.OnDataUpdateFinish -= ShowAnnouncement;

        gameObject.SendMessage("HideALLCompoent", gameObject, SendMessageOptions.DontRequireReceiver);

        UIManager uiManager = manager.GetComponent<UIManager>();
        GameObject announcement = NGUITools.AddChild(gameObject, announcementRef);
        Vector3 pos = announcement.transform.localPosition;
        // Changes only z, to -400, keeping the prefab's x and y.
        pos.z = -400;
        announcement.transform.localPosition = pos;
        AnnouncementManager announcementManager = announcement.GetComponent<AnnouncementManager>();
        // Closing the announcement opens the daily bonus, whose finish loads the main screen.
        announcementManager.OkWorks = ShowDailyBonus;
        announcementManager.ShowAnnouncement(1);

        UIPlayerManager.Instance.AlreadyInScreen = true;

        // The enter page is destroyed only here, after the announcement has been created.
        DeleteEnterPage();
    }

    public void ShowDailyBonus()
    {
        UIManager uiManager = manager.GetComponent<UIManager>();
        GameObject dailyBonus;
        if (UIPlayerManager.Instance.NewPlayer
            && UIPlayerManager.Instance.IsWithGR)
        {
            dailyBonus = NGUITools.AddChild(gameObject, dailyBonusRef);
        }
        else
        {
            dailyBonus = NGUITools.AddChild(gameObject, dailyBonusRef);
        }
        CDailyBonus DailyBonus = dailyBonus.GetComponent<CDailyBonus>();
        // Finishing the daily bonus loads the main screen.
        DailyBonus.OnDailyBonusFinish = uiManager.LoadMainScreen;
        UIPlayerManager.Instance.AlreadyInScreen = true;
    }

    public void HideAllChildPage()
    {
        // Deactivates every direct child, including the pages created above.
        for (int i = 0; i < transform.childCount; ++i)
        {
            NGUITools.SetActive(transform.GetChild(i).gameObject, false);
        }
    }

    private void OnRegisterISAccount(string[] sParams)
    {
        // The timer starts before sending. RegisterFail or RegisterSuccess stops it.
        SetRegisterTimeOut();
        DeleteNewPlayerTeaching();
        // Routes the data update after registration to the announcement or to character creation,
        // leaving through the create-account page.
        AddISRegistterEnterDelegateFN();

        ServerMsgReciver.Instance.ShowWaitingPage();
        // sParams must hold at least three entries. Index 0 is stored as the account and index 2
        // as the password.
        m_ISAccount = sParams[0];
        m_ISPass = sParams[2];
        // Registration always saves the credentials once the following PelvoNo login succeeds.
        m_SaveAccount = true;
        CAccount.Register(CAccount.eType.PelvoNo, sParams);
    }

    private void OnLoginISAccount(string account, string pass)
    {
        SetLoginTimeOut();
        DeleteNewPlayerTeaching();
        // Results leave through the account-login page.
        AddISAccountLoginDelegateFN();

        ServerMsgReciver.Instance.ShowWaitingPage();
        m_ISAccount = account;
        m_ISPass = pass;
        CAccount.Login(CAccount.eType.PelvoNo, account, pass);
    }

    private void ISAccountEventReciver(CAccount.eEvent e, object o)
    {
        switch (e)
        {
            case CAccount.eEvent.LoggedOut:
                break;

            case CAccount.eEvent.LoginFail:
                // The server code arrives as text. Anything that does not parse becomes 0, which
                // LoginFail treats like any code other than -1.
                string strMsg = o.ToString();
                int msgID = 0;
                LoginFail(int.TryParse(strMsg, out msgID) ? msgID : 0);
                break;

            case CAccount.eEvent.LoginSuccess:
                LoginSuccess((string)o);
                break;

            case CAccount.eEvent.RegisterFail:
                RegisterFail((string)o);
                break;

            case CAccount.eEvent.RegisterSuccess:
                // Success only stops the timer. The page change comes from the ServerMsgReciver
                // handlers set in OnRegisterISAccount.
                StopRegisterTimeOut();
                break;
        }
    }

    private void LoginFail(int msg)
    {
        StopLoginTimeOut();
        ServerMsgReciver.Instance.HideWaitingPage();
        // Only -1 gets its own text, through GenerateRegisterFailStringID, which gives string 905.
        // Every other code shows the generic login failure text.
        if (msg == -1)
        {
            ShowLoginFailMsgBox(GenerateRegisterFailStringID(msg));
        }
        else
        {
            ShowLoginFailMsgBox();
        }
        Debug.LogError("Login Fail");
    }

    private void RegisterFail(string msg)
    {
        StopRegisterTimeOut();
        ServerMsgReciver.Instance.HideWaitingPage();
        // Convert.ToInt32 gives 0 for null, which maps to the default text 970. It throws for
        // non-numeric text.
        int id = Convert.ToInt32(msg);
        ShowRegisterFailMsgBox(GenerateRegisterFailStringID(id));
        Debug.LogError("Register Fail, ID:" + id);
    }

    private void AfterLoginSuccessForIs520Fast(string msg)
    {
        // Each key is both searched for in the reply and used as the PlayerPrefs key.
        string[] tokens = {
            "is520FastUid",
            "is520FastAccessToken"
        };
        foreach (string token in tokens)
        {
            // Matches pieces like {@is520FastUid=abc123} and stores the word characters after "="
            // under the key, here "abc123". If there are several matches, the last one stays.
            Regex regexUid = new Regex(@"\{@" + token + @"=(?<value>\w+)\}");
            MatchCollection matchUidCollection = regexUid.Matches(msg);
            foreach (Match item in matchUidCollection)
            {
                string uid = item.Groups["value"].ToString();
                PlayerPrefs.SetString(token, uid);
            }
        }
    }

    private void LoginSuccess(string msg)
    {
        StopLoginTimeOut();

        print("LoginSuccess");

        // check whether it is a fast login account
        AfterLoginSuccessForIs520Fast(msg);

        // "@AccessToken" is 12 characters long, so the stored token is all text after the marker
        // up to the end of the reply. For example, "x@AccessTokenQ9" stores "Q9".
        int accessTokenIndex = msg.IndexOf("@AccessToken");
        if (accessTokenIndex > -1)
        {
            string accessToken = msg.Substring(accessTokenIndex + 12);
            PlayerPrefs.SetString("AccessToken", accessToken);
        }

        UIPlayerManager.Instance.AccountStr = m_ISAccount;
        // Credentials are saved only for PelvoNo logins with saving on. OnEnterPageClick then logs
        // in with them automatically.
        if (CAccount.type == CAccount.eType.PelvoNo && m_SaveAccount)
        {
            PlayerPrefs.SetString("PlayerAccount", m_ISAccount);
            PlayerPrefs.SetString("PlayerPassword", m_ISPass);

            Debug.Log("PelvoNo login");
        }

        // Fast login types set the FastLoginUser marker once. OnEnterPageClick uses it to skip the
        // login page next time.
        if (CAccount.type == CAccount.eType.DeviceID || CAccount.type == CAccount.eType.PelvoNoFast || CAccount.type == CAccount.eType.PelvoNoFastNew)
        {
            if (!PlayerPrefs.HasKey("FastLoginUser"))
            {
                PlayerPrefs.SetString("FastLoginUser", "usingFastLogin");

                Debug.Log("fast login");
            }
        }
    }

    private void AddISRegistterEnterDelegateFN()
    {
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += LeaveCreatAccPageToAnnouncement; ;

        ServerMsgReciver.Instance.OnFirstLogin = null;
        ServerMsgReciver.Instance.OnFirstLogin += LeaveCreatAccPageToCreatPlayer;
    }

    private void AddISAccountLoginDelegateFN()
    {
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += LeaveAccountLoginPageToAnnouncement;

        ServerMsgReciver.Instance.OnFirstLogin = null;
        ServerMsgReciver.Instance.OnFirstLogin += LeaveAccountLoginPageToCreatPlayer;
    }

    private void ShowLoginFailMsgBox(int contentID)
    {
        // One box at a time: a box that is still open blocks this one.
        if (_currentUIMsgBox == null)
        {
            UIMessageBoxInfo msgBoxInfo = new UIMessageBoxInfo();
            msgBoxInfo.title = StaticData.Instance.FindString(947);
            string content = StaticData.Instance.FindString(contentID);
            msgBoxInfo.inforation = content;
            msgBoxInfo.chechInfo = string.Empty;
            msgBoxInfo.isSingle = true;
            msgBoxInfo.singleBthstring = StaticData.Instance.FindString(101);

            GameObject createUIMsgBox = NGUITools.AddChild(gameObject, uiMsgBox);
            createUIMsgBox.transform.localPosition = new Vector3(0, 0, -500);
            UIMessageBox UIMsgBox = createUIMsgBox.GetComponent<UIMessageBox>();
            // With saved credentials, the OK button deletes them and returns to the login page, so
            // a failing automatic login is not repeated on the next click.
            if (PlayerPrefs.HasKey("PlayerAccount") && PlayerPrefs.HasKey("PlayerPassword"))
            {
                UIMsgBox.SingleBtnFunction = ISFastLoginFail;
            }
            UIMsgBox.ShowMesageBox(msgBoxInfo);
            _currentUIMsgBox = createUIMsgBox;
        }
    }

    /// <summary>
    /// Same box as the overload above, but with the fixed content string 948.
    /// </summary>
    private void ShowLoginFailMsgBox()
    {
        if (_currentUIMsgBox == null)
        {
            UIMessageBoxInfo msgBoxInfo = new UIMessageBoxInfo();
            msgBoxInfo.title = StaticData.Instance.FindString(947);
            string content = StaticData.Instance.FindString(948);
            msgBoxInfo.inforation = content;
            msgBoxInfo.chechInfo = string.Empty;
            msgBoxInfo.isSingle = true;
            msgBoxInfo.singleBthstring = StaticData.Instance.FindString(101);

            GameObject createUIMsgBox = NGUITools.AddChild(gameObject, uiMsgBox);
            createUIMsgBox.transform.localPosition = new Vector3(0, 0, -500);
            UIMessageBox UIMsgBox = createUIMsgBox.GetComponent<UIMessageBox>();
            if (PlayerPrefs.HasKey("PlayerAccount") && PlayerPrefs.HasKey("PlayerPassword"))
            {
                UIMsgBox.SingleBtnFunction = ISFastLoginFail;
            }
            UIMsgBox.ShowMesageBox(msgBoxInfo);
            _currentUIMsgBox = createUIMsgBox;
        }
    }

    private void ShowRegisterFailMsgBox(int contentID)
    {
        if (_currentUIMsgBox == null)
        {
            UIMessageBoxInfo msgBoxInfo = new UIMessageBoxInfo();
            // Register failures use their own title, and the button has no extra action.
            msgBoxInfo.title = StaticData.Instance.FindString(971);
            string content = StaticData.Instance.FindString(contentID);
            msgBoxInfo.inforation = content;
            msgBoxInfo.chechInfo = string.Empty;
            msgBoxInfo.isSingle = true;
            msgBoxInfo.singleBthstring = StaticData.Instance.FindString(101);

            GameObject createUIMsgBox = NGUITools.AddChild(gameObject, uiMsgBox);
            createUIMsgBox.transform.localPosition = new Vector3(0, 0, -500);
            UIMessageBox UIMsgBox = createUIMsgBox.GetComponent<UIMessageBox>();
            UIMsgBox.ShowMesageBox(msgBoxInfo);
            _currentUIMsgBox = createUIMsgBox;
        }
    }

    private void ShowContractNotCheckMsgBox()
    {
        if (_currentUIMsgBox == null)
        {
            UIMessageBoxInfo msgBoxInfo = new UIMessageBoxInfo();
            msgBoxInfo.title = StaticData.Instance.FindString(954);
            string content = StaticData.Instance.FindString(955);
            msgBoxInfo.inforation = content;
            msgBoxInfo.chechInfo = string.Empty;
            msgBoxInfo.isSingle = true;
            msgBoxInfo.singleBthstring = StaticData.Instance.FindString(101);

            GameObject createUIMsgBox = NGUITools.AddChild(gameObject, uiMsgBox);
            createUIMsgBox.transform.localPosition = new Vector3(0, 0, -500);
            UIMessageBox UIMsgBox = createUIMsgBox.GetComponent<UIMessageBox>();
            UIMsgBox.ShowMesageBox(msgBoxInfo);
            _currentUIMsgBox = createUIMsgBox;
        }
    }

    /// <summary>
    /// Maps server failure codes to string-table ids, with unknown codes falling to 970. For
    /// example, 30002 and 30003 both give 941, and 35003 gives 943. Login failures also use it, but
    /// only with -1.
    /// </summary>
    private int GenerateRegisterFailStringID(int msgID)
    {
        int stringID = 0;
        switch (msgID)
        {
            case 30001:
                stringID = 940;
                break;
            case 30002:
                stringID = 941;
                break;
            case 30003:
                stringID = 941;
                break;
            case 35002:
                stringID = 942;
                break;
            case 35003:
                stringID = 943;
                break;
            case 40001:
                stringID = 944;
                break;
            case 40002:
                stringID = 945;
                break;
            case 40003:
                stringID = 946;
                break;
            case -1:
                stringID = 905;
                break;
            default:
                stringID = 970;
                break;
        }
        return stringID;
    }

    private void OnSaveAccount(bool enable)
    {
        m_SaveAccount = enable;
    }

    private void DeleteNewPlayerTeaching()
    {
        UIPlayerManager.Instance.NewPlayer = false;
        // NewPlayer is cleared before any login or register request, and the tutorial object is
        // destroyed if one exists.
        if (NewPlayerTeaching.Instance != null)
        {
            Destroy(NewPlayerTeaching.Instance.gameObject);
        }
    }

    private void ISFastLoginFail()
    {
        // Deleting the saved pair makes OnEnterPageClick fall back to fast login or the login
        // page.
        if (PlayerPrefs.HasKey("PlayerAccount") && PlayerPrefs.HasKey("PlayerPassword"))
        {
            PlayerPrefs.DeleteKey("PlayerAccount");
            PlayerPrefs.DeleteKey("PlayerPassword");
        }
        ShowLoginPage();
    }

    private void SetLoginTimeOut()
    {
        // Start and End calls are paired by key: login uses "LoginIn" and registration uses
        // "RegisterIS".
        ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("LoginIn");
    }

    private void StopLoginTimeOut()
    {
        ServerMsgReciver.Instance.TimeOutControler.EndTimeOutControler("LoginIn");
    }

    private void SetRegisterTimeOut()
    {
        ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("RegisterIS");
    }

    private void StopRegisterTimeOut()
    {
        ServerMsgReciver.Instance.TimeOutControler.EndTimeOutControler("RegisterIS");
    }
}
