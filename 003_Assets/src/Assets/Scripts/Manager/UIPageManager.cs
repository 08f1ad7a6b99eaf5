/*
 * Keeps a single current page among a default page and an indexed array of pages, and switches
 * between them with NGUITools.SetActive. Each newly shown page gets an OnPageShow message that
 * carries this manager's GameObject. Floating pages are overlays shown over the current page
 * together with a click-blocking object, and pop-outs are toggled on their own. m_CurrentPage is
 * the shared state: Show methods deactivate it before activating the new page, and EndCurrentPage
 * sends LeaveFunction through the current page's hierarchy before dropping the reference. A page
 * can hold its own UIPageManager, which then resets itself when it receives OnPageShow.
 */
using UnityEngine;

public class UIPageManager : MonoBehaviour
{
    public GameObject DefaultPage;
    public GameObject ClickPreventer;

    public GameObject[] Pages;
    public GameObject[] FloatingPages;
    public GameObject[] PopOut;

    /// <summary>
    /// The page treated as showing. It is set to null by EndCurrentPage and by HideDefaultPage when
    /// the default was current. Hiding the Pages array does not clear it, so it can still reference
    /// an inactive page.
    /// </summary>
    private GameObject m_CurrentPage;

    void Start()
    {

    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }    

    /// <summary>
    /// Reached when a parent manager shows this object. HideALLCompoent runs first so that
    /// ShowDefaultPage starts from a clean screen, and ShowDefaultPage then sends OnPageShow on to
    /// the default page. With no DefaultPage assigned, nothing changes.
    /// </summary>
    void OnPageShow()
    {
        if (DefaultPage != null)
        {
            HideALLCompoent();
            ShowDefaultPage();
            m_CurrentPage = DefaultPage;
        }
    }

    /// <summary>
    /// This is also true when both are null, for example before any page has been shown on a
    /// manager with no DefaultPage.
    /// </summary>
    public bool CheckCurrentPageIsDefault()
    {
        if (m_CurrentPage == DefaultPage)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetCurrentPageToDefault()
    {
        m_CurrentPage = DefaultPage;
    }

    /// <summary>
    /// Flips the pop-out to the opposite of its current active flag. An index outside PopOut throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void Pop(int popIndex)
    {
        if (PopOut[popIndex].active)
        {
            NGUITools.SetActive(PopOut[popIndex], false);  
        }
        else
        {
            NGUITools.SetActive(PopOut[popIndex], true);  
        }
    }

    /// <summary>
    /// The name is also sent as a message by EndCurrentPage(bool) to descendants that have a
    /// UIPageManagerControl, so renaming it stops that message from arriving.
    /// </summary>
    protected void HideALLCompoent()
    {
        HideDefaultPage();
        HideAllPage();
        HideAllFloatingPage();
        HideClickPreventer();
    }

    /// <summary>
    /// Does the same work as HideALLCompoent, but is public so other scripts can call it.
    /// </summary>
    public void HideAllPageOutSide()
    {
        HideDefaultPage();
        HideAllPage();
        HideAllFloatingPage();
        HideClickPreventer();
    }

    protected void HideDefaultPage()
    {
        if (DefaultPage == null)
            return;

        NGUITools.SetActive(DefaultPage, false);
        if (m_CurrentPage == DefaultPage)
            m_CurrentPage = null;

    }

    protected void HideClickPreventer()
    {
        if (ClickPreventer != null)
        {
            NGUITools.SetActive(ClickPreventer, false);
        }
    }

    protected void HideAllPage()
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            if (Pages[i] != null)
                NGUITools.SetActive(Pages[i], false);
        }
    }

    /// <summary>
    /// The click preventer only serves floating pages, so it is hidden along with them.
    /// </summary>
    protected void HideAllFloatingPage()
    {
        for (int i = 0; i < FloatingPages.Length; i++)
        {
            if (FloatingPages[i] != null)
                NGUITools.SetActive(FloatingPages[i], false);
        }
        HideClickPreventer();
    }

    /// <summary>
    /// Clears the old current page before activating the default, so only one page stays active. If
    /// the default is already current, it is deactivated and reactivated and receives OnPageShow
    /// again.
    /// </summary>
    public void ShowDefaultPage()
    {
        if (DefaultPage == null)
            return;

        if (m_CurrentPage != null)
        {
            NGUITools.SetActive(m_CurrentPage, false);
            m_CurrentPage = null;
        }

        NGUITools.SetActive(DefaultPage, true);
        DefaultPage.SendMessage("OnPageShow", gameObject, SendMessageOptions.DontRequireReceiver);
        m_CurrentPage = DefaultPage;
    }


    /// <summary>
    /// A null slot leaves everything as it was. Otherwise this is the same one-page swap as
    /// ShowDefaultPage, and the new page receives OnPageShow.
    /// </summary>
    public void ShowPage(int pageNumber)
    {
        if (Pages[pageNumber] != null)
        {
            if (m_CurrentPage != null)
            {
                NGUITools.SetActive(m_CurrentPage, false);
                m_CurrentPage = null;
            }
            NGUITools.SetActive(Pages[pageNumber], true);
            Pages[pageNumber].SendMessage("OnPageShow", gameObject, SendMessageOptions.DontRequireReceiver);


            m_CurrentPage = Pages[pageNumber];
        }
    }

    /// <summary>
    /// Unlike ShowPage, this first hides every page, floating page and the preventer, and it sends
    /// no OnPageShow. A non-default current page is still referenced after HideALLCompoent and is
    /// deactivated again below.
    /// </summary>
    public void ShowPageTop(int pageNumber)
    {
        if (Pages[pageNumber] != null)
        {
            HideALLCompoent();
            if (m_CurrentPage != null)
            {
                NGUITools.SetActive(m_CurrentPage, false);
                m_CurrentPage = null;
            }
            NGUITools.SetActive(Pages[pageNumber], true);
            m_CurrentPage = Pages[pageNumber];
        }
    }


    /// <summary>
    /// Neither this nor HideFloatingPage checks for null or changes m_CurrentPage.
    /// </summary>
    public void HidePage(int pageNumber)
    {
        NGUITools.SetActive(Pages[pageNumber], false);
    }

    public void HideFloatingPage(int pageNumber)
    {
        NGUITools.SetActive(FloatingPages[pageNumber], false);
    }


    /// <summary>
    /// Leaves m_CurrentPage alone, so the floating page sits over the current page.
    /// HideAllFloatingPage also hides the preventer, which is why the preventer is shown again only
    /// after that call.
    /// </summary>
    protected void ShowFloatingPage(int pageNumber)
    {
        if (FloatingPages[pageNumber] != null)
        {
            HideAllFloatingPage();
            ShowClickPreventer();
            NGUITools.SetActive(FloatingPages[pageNumber], true);
            FloatingPages[pageNumber].SendMessage("OnPageShow", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected void ShowClickPreventer()
    {
        if (ClickPreventer != null)
        {
            NGUITools.SetActive(ClickPreventer, true);
        }
    }

    /// <summary>
    /// A nested manager is ended first, so inner pages get LeaveFunction before outer ones.
    /// GetComponentsInChildren&lt;Transform&gt;() includes the root transform and only active
    /// objects, so the root receives LeaveFunction twice. The page itself is not deactivated, and
    /// the result is always true.
    /// </summary>
    public bool EndCurrentPage()
    {
        if (m_CurrentPage != null)
        {
            if (m_CurrentPage.GetComponent<UIPageManager>() != null)
            {
                m_CurrentPage.GetComponent<UIPageManager>().EndCurrentPage();
            }
            m_CurrentPage.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);

            Transform[] outsideComponents = (Transform[])m_CurrentPage.GetComponentsInChildren<Transform>();
            int outsideComponentCount = outsideComponents.Length;
            for (int i = 0; i < outsideComponentCount; i++)
            {
                Transform outsideComponent = outsideComponents[i];
                if (outsideComponent!= null)
                {
                    outsideComponent.gameObject.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        m_CurrentPage = null;

        return true;
    }

    /// <summary>
    /// Four cases. No current page returns true. If the default page is current and isSamePage is
    /// false, it ends as in the parameterless overload and returns true. If the default page is
    /// current and isSamePage is true, it returns false and the default stays current. A
    /// non-default current page always ends, also sends HideALLCompoent to descendants with
    /// UIPageManagerControl, and returns true.
    /// </summary>
    public bool EndCurrentPage(bool isSamePage)
    {
        if (m_CurrentPage != null)
        {
            if (!isSamePage && m_CurrentPage == DefaultPage)
            {
                if (m_CurrentPage.GetComponent<UIPageManager>() != null)
                {
                    m_CurrentPage.GetComponent<UIPageManager>().EndCurrentPage();
                }
                m_CurrentPage.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);

                Transform[] outsideComponents = (Transform[])m_CurrentPage.GetComponentsInChildren<Transform>();
                int outsideComponentCount = outsideComponents.Length;
                for (int i = 0; i < outsideComponentCount; i++)
                {
                    Transform outsideComponent = outsideComponents[i];
                    if (outsideComponent != null)
                    {
                        outsideComponent.gameObject.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                }
                m_CurrentPage = null;

                return true;
            } 
            else if (m_CurrentPage != DefaultPage)
            {
                if (m_CurrentPage.GetComponent<UIPageManager>() != null)
                {
                    m_CurrentPage.GetComponent<UIPageManager>().EndCurrentPage();
                }
                m_CurrentPage.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);

                Transform[] outsideComponents = (Transform[])m_CurrentPage.GetComponentsInChildren<Transform>();
                int outsideComponentCount = outsideComponents.Length;
                for (int i = 0; i < outsideComponentCount; i++)
                {
                    Transform outsideComponent = outsideComponents[i];
                    if (outsideComponent != null)
                    {
                        outsideComponent.gameObject.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                    // The message reaches every component on that object that has a
                    // HideALLCompoent method, including a UIPageManager.
                    if (outsideComponent != null && outsideComponent.gameObject.GetComponent<UIPageManagerControl>() != null)
                    {
                        outsideComponent.gameObject.SendMessage("HideALLCompoent", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                }
                m_CurrentPage = null;

                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// An index of -1 selects the default page, and any other value indexes Pages. This only
    /// re-sends the notification and does not activate anything or change m_CurrentPage.
    /// </summary>
    public void SendPageShowMsg(int index)
    {
        if (index == -1)
        {
            DefaultPage.SendMessage("OnPageShow", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Pages[index].SendMessage("OnPageShow", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
