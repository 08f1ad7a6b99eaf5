/*
 * Drives the login screen. Awake may lower the screen resolution from a setting. Start fills in
 * localized labels, wires the three buttons to send clicks to this object, scales the content in,
 * and sends a server status request. Update polls that request: an error or a non-empty body opens
 * a waiting page with a message, and an empty body leaves the screen as it is. Button clicks go to
 * delegates set by the owner, and LeaveFunction scales the content out, waits, optionally calls
 * back, then destroys the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProjectCommon;
using NBoardS;
using Game;

public class LoginPage : MonoBehaviour {

    public delegate void CallBackDelegate();
	public GameObject titleLabel;
	public GameObject infoLabel;
	public GameObject isLoginBtn;
	public GameObject createBtn;
	public GameObject fastBtn;
	public GameObject contentScreen;
	/// <summary>
	/// Called with no arguments from the matching click handlers below; any of them may stay null.
	/// </summary>
	public CallBackDelegate OnISBtnFN;
	public CallBackDelegate OnCreatBtnFN;
	public CallBackDelegate OnfastBtnFN;

	public GameObject waitingPage;
	/// <summary>
	/// The single waiting page instance; showError creates it only when this is null, and
	/// HideForceWaiting clears it.
	/// </summary>
	private GameObject m_WaitingPage = null;

    /// <summary>
    /// The pending status request; kept non-null only until its result has been handled.
    /// </summary>
    private WWW ww;         //New WWW
    /// <summary>
    /// Set once a request's result has been handled, so the same completion is not processed twice.
    /// </summary>
    private bool done;         //Done?

	private string titleStr = "Login Type";
	private string infoStr = "Login Info";
	private string isBtnStr = "IS Login";
	private string createBtnStr = "Creat Account";
	private string fastBtnStr = "Fast Login";

	// Use this for initialization
	void Start () {

		ShowStringContent();
        AddButtonMessage();
		AddScreenMotion();
        CheckServerStatue();   
        MonitorFontRequire.Instance.ForceReload = true;
	}

    void Awake()
    {
        // Both values are logged before and after any change to show the effect of SetResolution.
        Debug.Log(string.Format("current res = {0},{1}", Screen.currentResolution.width, Screen.currentResolution.height));
        Debug.Log(string.Format("screen = {0},{1}", Screen.width, Screen.height));
        JSONObject setting = StaticData.Instance.GetSetting("ScreenMaxWidth");
        // A resize happens only when the ScreenMaxWidth setting is a number of at least 400 and
        // smaller than the current width.
        if (setting != null
            && setting.IsNumber()
            && setting.n >= 400
            && Screen.width > setting.n)
        {
            Resolution newResolution;
            newResolution = new Resolution();
            newResolution.height = 480;
            newResolution.width = (int)setting.n;
            // Height keeps the aspect ratio and the 480 above is overwritten; for example, a 1920
            // by 1080 screen with a setting of 960 gives ratio 0.5 and a resolution of 960 by 540,
            // full screen.
            float ratio = (float)newResolution.width / (float)Screen.width;
            newResolution.height = (int)(Screen.height * ratio);

            Debug.Log(string.Format("choice res = {0},{1}", newResolution.width, newResolution.height));
            Screen.SetResolution(newResolution.width, newResolution.height, true);
            Debug.Log(string.Format("current res = {0},{1}", Screen.currentResolution.width, Screen.currentResolution.height));

        }
    }

	// Update is called once per frame
    void Update()
    {

		// An error shows message type 0 and a non-empty body shows type 1. A successful empty body
		// shows nothing. In every case the request is disposed and dropped.
		if (ww != null) {
			if (ww.isDone && !done)
			{
				if (ww.error != null)
				{
						showError(0);
				}
				else if (ww.bytes.Length > 0)
				{
						showError(1);
				}
				
				done = true;            //Done?
				
				ww.Dispose();           //Kill the object for sure
				ww = null;              //Null the object doe
			}
		} else if (!done) {
			HideForceWaiting();
		}
    }

	/// <summary>
	/// Type 0 and type 1 pick different string pairs, and any other type leaves both strings empty.
	/// No page is made when the prefab is unset or a page already exists, so a second error while
	/// one is shown changes nothing.
	/// </summary>
	void showError(int type){
        print(" DshowError");
        string m_titleStr = string.Empty;
        string m_infoStr = string.Empty;
        switch(type){
		case 0:
            m_titleStr = StaticData.Instance.FindString(794);
            m_infoStr = StaticData.Instance.FindString(795);
			break;
		case 1:
            m_titleStr = StaticData.Instance.FindString(792);
            m_infoStr = StaticData.Instance.FindString(793);
			break;
		default:
			break;
		}

		if(waitingPage && m_WaitingPage == null){
			m_WaitingPage = NGUITools.AddChild(gameObject,waitingPage);
			// A z of -500 places the page in front of the login content.
			m_WaitingPage.transform.localPosition = new Vector3(0,0,-500);
            m_WaitingPage.GetComponent<WaitingPage>().ShowWaitingPage();
			m_WaitingPage.GetComponent<WaitingPage>().ChangeWaitingPageInfo(m_titleStr,m_infoStr);
		}
	}

    /// <summary>
    /// Replaces any earlier request and resets done, so Update handles the new one.
    /// </summary>
    private void CheckServerStatue()
    {
        print(" CheckServerStatue");
        // The local time with slashes, spaces and colons turned into underscores is added as the
        // query, so each request URL differs from second to second.
        string timeString = System.DateTime.Now.ToString();
        timeString = timeString.Replace("/", "_");
        timeString = timeString.Replace(" ", "_");
        timeString = timeString.Replace(":", "_");
		string phpPath = CWebService.m_sBaseURL + "ServerStatus/public_info?" + timeString;

		if(ww != null){
			ww.Dispose();
		}

		done = false;
		ww = new WWW(phpPath);
		print(" Startload");
		Daemon<CTmpLoader>.Instance.Startload(ww);          //Start Coroutine
		
		// A request may already be complete here, so it gets the same handling as in Update.
		if (ww.isDone && !done){
			if (ww.error != null){
				showError(0);
			}
			else if (ww.bytes.Length > 0){
				showError(1);
			}
			
			done = true;            //Done?
			
			ww.Dispose();
			ww = null;            
		}
    }
	/// <summary>
	/// Each label is filled from FindStringOffline; the English defaults stay only if this never
	/// runs.
	/// </summary>
	void ShowStringContent() {

        titleStr = StaticData.Instance.FindStringOffline(921);           
        StaticData.Instance.FindString(921);
        infoStr = StaticData.Instance.FindStringOffline(922);
        isBtnStr = StaticData.Instance.FindStringOffline(923);
        createBtnStr = StaticData.Instance.FindStringOffline(924);
        fastBtnStr = StaticData.Instance.FindStringOffline(925);


		if (titleLabel != null && titleLabel.GetComponent<UILabel> () != null) {
			titleLabel.GetComponent<UILabel> ().text = titleStr;
		}
		if (infoLabel != null && infoLabel.GetComponent<UILabel> () != null) {
			infoLabel.GetComponent<UILabel> ().text = infoStr;
		}
		// Every child label of a button gets the text, not just the first one found.
		if (isLoginBtn != null && isLoginBtn.GetComponentInChildren<UILabel> () != null) {
			UILabel[] labels = isLoginBtn.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.text = isBtnStr;
			}
		}
		if (createBtn != null && createBtn.GetComponentInChildren<UILabel> () != null) {
			UILabel[] labels = createBtn.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.text = createBtnStr;
			}
		}
		if (fastBtn != null && fastBtn.GetComponentInChildren<UILabel> () != null) {
			UILabel[] labels = fastBtn.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.text = fastBtnStr;
			}
		}
	}

    /// <summary>
    /// Replaces any existing UIButtonMessage on each button with one that calls the named method on
    /// this object. The function names must match the handler methods below.
    /// </summary>
    void AddButtonMessage() {

		if (isLoginBtn != null) {
            UIButtonMessage temp = isLoginBtn.GetComponent<UIButtonMessage>();
			if(temp != null){
				Destroy(temp);
			}
            temp = isLoginBtn.AddComponent<UIButtonMessage>();
            temp.trigger = UIButtonMessage.Trigger.OnClick;
            temp.target = gameObject;
            temp.functionName = "OnISLogin";
		}

		if (createBtn != null) {
            UIButtonMessage temp = createBtn.GetComponent<UIButtonMessage>();
			if(temp != null){
				Destroy(temp);
			}
            temp = createBtn.AddComponent<UIButtonMessage>();
            temp.trigger = UIButtonMessage.Trigger.OnClick;
            temp.target = gameObject;
            temp.functionName = "OnCreateAccount";
		}

		if (fastBtn != null) {
            UIButtonMessage temp = fastBtn.GetComponent<UIButtonMessage>();
			if(temp != null){
				Destroy(temp);
			}
            temp = fastBtn.AddComponent<UIButtonMessage>();
            temp.trigger = UIButtonMessage.Trigger.OnClick;
            temp.target = gameObject;
            temp.functionName = "OnFastLogin";
		}
	}

	void AddScreenMotion(){

		// A tween left over on the content screen is replaced, so only the new one scales it from
		// zero to full size.
		TweenScale temp = contentScreen.GetComponent<TweenScale>();
		if(temp != null){
			Destroy(temp);
		}
		temp = contentScreen.AddComponent<TweenScale>();
		temp.method = UITweener.Method.EaseInOut;
		// The same duration is used as the wait in PageLeaveFunction, so the scale-out finishes
		// before the page is destroyed.
		temp.duration = UIAnimationControler.PageDurationTime;
		temp.from = Vector3.zero;
		temp.to = Vector3.one;
		temp.Reset();
		temp.Play(true);
	}

	void OnISLogin(GameObject go) {
		if(OnISBtnFN!=null){
			OnISBtnFN();
		}
	}

	void OnCreateAccount(GameObject go) {
		if(OnCreatBtnFN!=null){
			OnCreatBtnFN();
		}
	}

	void OnFastLogin(GameObject go) {
		if(OnfastBtnFN!=null){
			OnfastBtnFN();
		}
	}

	IEnumerator PageLeaveFunction(float waitSec , CallBackDelegate leaveFunction){

		if(contentScreen != null && contentScreen.GetComponent<TweenScale>() != null){
			// Playing the existing scale tween in reverse shrinks the content back to zero.
			contentScreen.GetComponent<TweenScale>().Play(false);
		}

		yield return new WaitForSeconds(waitSec);

		if(leaveFunction != null){
			leaveFunction();
		}
		SelfDestroyFunction();
	}

	IEnumerator PageLeaveFunction(float waitSec){
		
		if(contentScreen != null && contentScreen.GetComponent<TweenScale>() != null){
			contentScreen.GetComponent<TweenScale>().Play(false);
		}
		
		yield return new WaitForSeconds(waitSec);
		
		SelfDestroyFunction();
	}

	void SelfDestroyFunction(){
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Disabling the page, or a parent, destroys it.
	/// </summary>
	void OnDisable() {
		SelfDestroyFunction();
	}

	public void LeaveFunction(){
		
		StartCoroutine(PageLeaveFunction(UIAnimationControler.PageDurationTime));
	}
	
	public void LeaveFunction(CallBackDelegate leaveFunction){
		
		StartCoroutine(PageLeaveFunction(UIAnimationControler.PageDurationTime, leaveFunction));
	}

	/// <summary>
	/// On resume, any waiting page is removed and the server status is checked again.
	/// </summary>
	void OnApplicationPause(bool bPause){
		if (bPause == false) {
			HideForceWaiting();
			CheckServerStatue();
		}
	}

	public void HideForceWaiting() {

		if(m_WaitingPage != null){
			WaitingPage wp = m_WaitingPage.GetComponent<WaitingPage>();
			// Removes the WaitingPage component after RemoveWaitingPage, and clearing the
			// reference lets showError create a new page later.
			wp.RemoveWaitingPage();
			GameObject.Destroy(wp);
			m_WaitingPage = null;
		}
	}

	public void ShowForceWaiting(int iErr) {
		// The error code is not read; the type 1 messages are always shown.
		showError(1);
	}

	void OnDestroy() {
		
		MRelease.ClearAllObjectPoint(this);
	}
}
