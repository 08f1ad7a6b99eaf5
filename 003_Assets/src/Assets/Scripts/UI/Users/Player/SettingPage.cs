using UnityEngine;
using System.Collections;

public class SettingPage : MonoBehaviour
{
	#region delegate variable
	public delegate void CallBackDelegate();
	public CallBackDelegate OnBackFunction;
	#endregion
	#region Global variables
	//For GameObject in UnityProject
	public GameObject title;
	public GameObject titleShadow;
	public GameObject tweenObject;
	public GameObject btnAudioOn;
	public GameObject btnAudioOff;
	public GameObject btnMusicOn;
	public GameObject btnMusicOff;
	public GameObject btnPushNotificationOn;
	public GameObject btnPushNotificationOff;
	public UIAnimationControler uiAnimControler;
	public ObjectStringManager stringManager;
	#endregion	
	#region MonoBehaviour
	void Start ()
	{
		// The button for the current state is disabled and grayed, and the opposite one enabled.
		// For example, audible music greys "on" and enables "off".
		if(CGameAudioManager.MusicVolume > 0)
		{
			SwitchButtonOff(btnMusicOn);
			SwitchButtonOn(btnMusicOff);	
		}
		else
		{
			SwitchButtonOff(btnMusicOff);
			SwitchButtonOn(btnMusicOn);	
		}
		
		if(CGameAudioManager.SoundVolume > 0)
		{
			SwitchButtonOff(btnAudioOn);
			SwitchButtonOn(btnAudioOff);		
		}
		else
		{
			SwitchButtonOff(btnAudioOff);
			SwitchButtonOn(btnAudioOn);	
		}
		
		// Stored per account under AccountStr + "PushNotification". The default of 1 means on when
		// never set; only 0 reads as off.
		int IsPush = PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "PushNotification",1);		
		if(IsPush == 0)
		{
			SwitchButtonOff(btnPushNotificationOff);
			SwitchButtonOn(btnPushNotificationOn);			
		}
		else
		{
			SwitchButtonOff(btnPushNotificationOn);
			SwitchButtonOn(btnPushNotificationOff);	
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint<SettingPage>(this);
	}

	#endregion
	#region Show Page function
	public void ShowSettingPage()
	{
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		
		UISceneManager.Instance.SetBackPage(this.gameObject,"OnBackBtnClick");
		
		title.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(102);
		titleShadow.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(102);
		
		// Destroy is deferred to the end of the frame, so the old and new TweenScale briefly
		// coexist.
		TweenScale ts = tweenObject.GetComponent<TweenScale>();
		
		if(ts != null)
		{
			Destroy(ts);			
		}
		
		// The panel grows from zero to full size over 0.3 seconds.
		ts = tweenObject.AddComponent<TweenScale>();
		
		ts.method = UITweener.Method.EaseInOut;
		ts.duration = 0.3f;
		ts.from = new Vector3(0f,0f,0f);
		ts.to = new Vector3(1f,1f,1f);
		ts.Reset();								
		ts.Play(true);
	}

	/// <summary>
	/// Switchs the button on at Object.
	/// </summary>
	/// <param name="button">Button.</param>
	private void SwitchButtonOn(GameObject button)
	{
		Collider[] colliders = button.GetComponentsInChildren<Collider>();
		foreach(Collider col in colliders)
		{
			col.enabled = true;
		}
		
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets)
		{
			widget.color = Color.white;
		}

		NGUIShadowLabel temp = button.GetComponent<NGUIShadowLabel>();
		
		// Unity's bool conversion of a component is false for a missing or destroyed one. The
		// shadow stays black in both button states.
		if(temp && temp.ShadowLabel)
		{		
			temp.ShadowLabel.color = Color.black;		
		}

	}

	/// <summary>
	/// Switchs the button off at Object.
	/// </summary>
	/// <param name="button">Button.</param>
	private void SwitchButtonOff(GameObject button)
	{
		Collider[] colliders = button.GetComponentsInChildren<Collider>();
		foreach(Collider col in colliders)
		{
			col.enabled = false;
		}
		
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets)
		{
			widget.color = Color.gray;
		}
		
		NGUIShadowLabel temp = button.GetComponent<NGUIShadowLabel>();
		
		if(temp && temp.ShadowLabel)
		{		
			temp.ShadowLabel.color = Color.black;		
		}

	}
	#endregion
	#region Send Message at NGUI button
	/// <summary>
	/// Raises the music on event.
	/// </summary>
	private void OnMusicOn()
	{
		CGameAudioManager.UnMuteMusic();
		
		SwitchButtonOff(btnMusicOn);
		SwitchButtonOn(btnMusicOff);	
	}

	/// <summary>
	/// Raises the music off event.
	/// </summary>
	private void OnMusicOff()
	{
		CGameAudioManager.MuteMusic();
		
		SwitchButtonOff(btnMusicOff);
		SwitchButtonOn(btnMusicOn);	
	}

	/// <summary>
	/// Raises the audio on event.
	/// </summary>
	private void OnAudioOn()
	{
		CGameAudioManager.UnMuteSound();
		
		SwitchButtonOff(btnAudioOn);
		SwitchButtonOn(btnAudioOff);	
	}

	/// <summary>
	/// Raises the audio off event.
	/// </summary>
	private void OnAudioOff()
	{
		CGameAudioManager.MuteSound();

		SwitchButtonOff(btnAudioOff);
		SwitchButtonOn(btnAudioOn);	
	}

	/// <summary>
	/// Raises the push notification on event.
	/// </summary>
	private void OnPushNotificationOn()
	{
		// Only the preference is written here; nothing in this class applies it.
		PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "PushNotification",1);
			
		SwitchButtonOff(btnPushNotificationOn);
		SwitchButtonOn(btnPushNotificationOff);	
	}

	/// <summary>
	/// Raises the push notification off event.
	/// </summary>
	private void OnPushNotificationOff()
	{
		PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "PushNotification",0);

		SwitchButtonOff(btnPushNotificationOff);
		SwitchButtonOn(btnPushNotificationOn);
	}

	
	private void OnBackBtnClick()
	{	
		// OnBackFunction runs after the wait, just before the page is destroyed.
		if(OnBackFunction != null)
		{
			StartCoroutine(this.PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,OnBackFunction));
		}
		else
		{
		 	StartCoroutine(this.PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
		}
		
	}
	#endregion
	#region Leave Page function
	/// <summary>
	/// Pages the leave function with call back events.
	/// </summary>
	/// <returns>The leave function.</returns>
	/// <param name="waitSec">Wait Second.</param>
	/// <param name="leaveFunction">Leave function.</param>
	private IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		
		uiAnimControler.PlayUIAnimation(false);
		TweenScale tween = tweenObject.GetComponent<TweenScale>();
		if(tween != null)
		{
			tween.Play(false);
		}
		
		yield return new WaitForSeconds(waitSec);
		
		if(leaveFunction != null)
		{
			leaveFunction();		
		}
		
		SelfDestroyFunction();
	}
	
	/// <summary>
	/// Pages the leave function.
	/// </summary>
	/// <returns>The leave function.</returns>
	/// <param name="waitSec">Wait second.</param>
	private IEnumerator PageLeaveFunction(float waitSec)
	{
		
		// This overload does not play the scale tween in reverse.
		uiAnimControler.PlayUIAnimation(false);
		
		yield return new WaitForSeconds(waitSec);
		
		SelfDestroyFunction();
	}
	

	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{		
		// Deactivating the page from outside destroys it, so it cannot be shown again.
		SelfDestroyFunction();	
	}
	
	/// <summary>
	/// Function to Leave page without call back function.
	/// </summary>
	public void LeaveFunction()
	{
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));		
	}
		
	/// <summary>
	/// Self destroy function.
	/// </summary>
	private void SelfDestroyFunction()
	{
		Destroy(this.gameObject);
	}

	#endregion	
}
