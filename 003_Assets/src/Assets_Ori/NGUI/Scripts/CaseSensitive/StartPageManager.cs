/*
 * Start-screen page manager built on UIPageManager: on Start it hides every component and shows
 * the default page. ShowCreatPage then either opens the creation page on first login, or shows the
 * waiting page and displays Pages[0] once the server reports the data update has finished.
 */
using UnityEngine;

public class StartPageManager : UIPageManager {
    
    public GameObject CreatPage;
    public GameObject waitingPageManager;
    public ServerMsgReciver serverMsgReciver;
    public bool FirstLogin;

    private void Start()
    {
        HideALLCompoent();
        ShowDefaultPage();
    }

    //Show the Creat Page
    private void ShowCreatPage()
    {
        HideALLCompoent();

        if (FirstLogin)
        {
			NGUITools.SetActive(CreatPage, true);
        }
        else
        {
            // Clearing first leaves ShowAnnouncement as the only handler for this data update.
            ServerMsgReciver.Instance.OnDataUpdateFinish = null;
            ServerMsgReciver.Instance.OnDataUpdateFinish += ShowAnnouncement;
            ServerMsgReciver.Instance.ShowWaitingPage();
        }
    }
    //Show the Page 
    private void ShowPage(int pageNumber)
    {
        HideALLCompoent();
        // pageNumber must be a valid index into Pages.
        NGUITools.SetActive(Pages[pageNumber], true);
    }
    //Hide All Compoent
    private void HideALLCompoent()
    {
        HideDefaultPage();
        HideClickPreventer();
        HideAllPage();
        HideAllFloatingPage();
        HideCreatPage();
    }
    //Hide Creat Page
    private void HideCreatPage()
    {
        NGUITools.SetActive(CreatPage, false);
    }

    private void ShowAnnouncement()
    {
        NGUITools.SetActive(Pages[0], true);
    }
}
