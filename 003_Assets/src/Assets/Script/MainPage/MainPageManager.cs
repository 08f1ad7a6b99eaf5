/*
 * Controls the main page's player status panel, its main menu and its sub-windows. Showing a panel
 * plays its tween forward and records it as shown. Hiding plays the tween backward only if the
 * panel is recorded as shown, so a hidden panel is never reversed twice. Sub-window calls go to
 * SubWindowManager with this object as the argument.
 */
using UnityEngine;

public class MainPageManager : MonoBehaviour 
{
	public GameObject PlayerStatus;
    public GameObject MainMenu;
	public SubWindowManager SubWindow;

	/// <summary>
	/// Set by the Show methods and cleared by the Hide methods. Showing an already shown panel
	/// replays its tween and leaves the flag true.
	/// </summary>
	private bool m_PlayerStatusState = false;
	private bool m_MainMenustate = false;
    
    // Use this for initialization
	void Start () 
    {
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void FirstShow()
    {
		SubWindow.ShowPage7 (this.gameObject);
    }

    public void ShowMissionScreen()
    {
        SubWindow.ShowPage1(this.gameObject);
    }

    public void HideSubWindows()
    {
		SubWindow.HideAll ();
    }

    public void ShowPlayerStatus()
    {
        UITweenPlayer tween = PlayerStatus.GetComponent<UITweenPlayer>();
        tween.PlayTween();
		m_PlayerStatusState = true;
    }

    public void ShowMainMenu()
    {
        UITweenPlayer tween = MainMenu.GetComponent<UITweenPlayer>();
        tween.PlayTween();
		m_MainMenustate = true;
    }

    public void HidePlayerStatus()
    {
		if (m_PlayerStatusState) 
		{
			UITweenPlayer tween = PlayerStatus.GetComponent<UITweenPlayer>();
			tween.PlayTween (false);
			m_PlayerStatusState = false;
		}
    }

    public void HideMainMenu()
    {
		if (m_MainMenustate) 
		{
			UITweenPlayer tween = MainMenu.GetComponent<UITweenPlayer>();
			tween.PlayTween (false);
			m_MainMenustate = false;
		}
    }

    public void UpdatePlayerData()
    {
        // Asks the status panel to refresh. A panel without an UpdataAll receiver ignores it.
        PlayerStatus.SendMessage("UpdataAll", gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
