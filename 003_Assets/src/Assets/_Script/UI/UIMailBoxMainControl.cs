/*
 * Drives the mail box screen. On enable it rebuilds the mail bars from
 * CGameMailBox.Instance.MailInbox, animates them and registers ClosePage as the back action with
 * UISceneManager. Reading a mail fills the pop-up content and, after the menu's leave animation,
 * shows page 0 of the page manager. In the pop-up, button 1 claims the stored mail's attachment
 * and button 2 returns to the list. OnAttachmentGot rebuilds the list and advances tutorial stage
 * 4. The menuOut, menuIn and isClosing flags keep the leave animation and the close callback from
 * running twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class UIMailBoxMainControl : MonoBehaviour 
{
	public delegate void CallBackDelegate();
	
	public delegate void PageCloseEvent();

	public PageCloseEvent OnPageClose;
	
	public GameObject dragPanel;
	
	public GameObject mainPageManager;

	public UIAnimationControler uiAnimControler;

	private static UIMailBoxMainControl m_Inst = null;
	private UIMailBoxMainProperty m_UIProperty = null;
	
	private bool menuOut=false;
	private bool menuIn=false;
	private bool isClosing = false;

    /// <summary>
    /// Index of the mail open in the pop-up, or -1 when none is open. OnReadMailItem sets it, and
    /// both pop-up buttons reset it.
    /// </summary>
    private int m_iStoredReadMailIndex = -1;

	void Awake()
	{	
		m_UIProperty = gameObject.GetComponent<UIMailBoxMainProperty>();
		m_Inst = this;
		// The pop-up buttons are wired here, so the UIMailBoxMainProperty on this object must
		// already have m_PopInfoProperty assigned.
		m_UIProperty.m_PopInfoProperty.OnButton1Function = OnButton1Click;
		m_UIProperty.m_PopInfoProperty.OnButton2Function = OnButton2Click;
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public void OnPageShow()
	{
		// UISceneManager calls ClosePage by name on this object when the back action fires.
		UISceneManager.Instance.SetBackPage(gameObject, "ClosePage");
	}
	/// <summary>
	/// Runs only when something listens to OnPageClose. isClosing blocks a second press until
	/// OnEnable clears it.
	/// </summary>
	void ClosePage()
	{
		if(OnPageClose != null)
		{
			if(isClosing)
				return;
			// The wrapper captures the current invocation list, so handlers added after this point
			// are not called.
			CallBackDelegate temp = new CallBackDelegate(OnPageClose);
			StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime,temp));
			isClosing = true;
		}
	}
	
	//show Page
	void OnEnable()
	{
		// reset scrollbar
		RefreashDragPanel();
		
		//sync mail list
		List<GameObject> mailUnitList = OnSyncMailList();
		
		menuIn = true;

		// Re-arms ClosePage each time the page is shown again.
		isClosing = false;
	}
	
	//hide page
	void OnDisable()
	{	
		if(CGameMailBox.Instance!=null)
		{
			// Hiding the page drops the mailbox data and the bars, and OnEnable rebuilds both.
			CGameMailBox.Instance.CleanUP();
		}


		if(UIProperty!=null && UIProperty.MailListControl!=null)
		{
			UIProperty.MailListControl.Clear();
		}
		
		menuIn = false;
	}

	public void OnReadMailItem(int index)
	{
		if(CGameMailBox.Instance==null)return;
		if(CGameMailBox.Instance.MailInbox==null)return;
		
		Mail mail;
		int res = CGameMailBox.Instance.ReadMailRequest(index, out mail);

		// Only a result of 1 opens the content page. Any other result leaves the list as it is.
		if(res == 1)
		{
            m_iStoredReadMailIndex = index;
            UIProperty.PopInfoProperty.Title = mail.Title;
            UIProperty.PopInfoProperty.Context = mail.Context;
            StartCoroutine(ShowPageDelay(UIAnimationControler.TitleLeftMoveTime));

            // During tutorial stage 4, a new player is walked on to the attachment step.
            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 4)
            {
                NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<MailTeaching>().ShowAfterAttchment();
            }
		}
	}

	void OnButton1Click()
	{
        // With no mail stored, button 1 behaves like button 2 and returns to the list.
        if (m_iStoredReadMailIndex == -1)
        {
            RefreashDragPanel();
            UIProperty.PageManagerControl.ShowDefaultPage();

            List<GameObject> mailUnitList = OnSyncMailList();
            return;
        }

        UIProperty.PageManagerControl.HideAllPages();
        OnReceiveMailItem(m_iStoredReadMailIndex);
        // Cleared after the request, so a second press takes the return path above.
        m_iStoredReadMailIndex = -1;
    }

    void OnButton2Click()
    {
        m_iStoredReadMailIndex = -1;
        RefreashDragPanel();
        UIProperty.PageManagerControl.ShowDefaultPage();

        List<GameObject> mailUnitList = OnSyncMailList();
    }

	public void OnReceiveAllMail()
	{
		if(CGameMailBox.Instance==null)return;
		
		int res = CGameMailBox.Instance.ReceiveAllAttachmentRequest();
	
	}

	public void OnReceiveMailItem(int index)
	{
		if(CGameMailBox.Instance==null)return;
		
		Mail.Attachment attachment=null;
		int res = CGameMailBox.Instance.ReceiveAttachmentRequest(index, out attachment);
		if(UIProperty!=null && UIProperty.PageManagerControl!=null && UIProperty.PopInfoProperty!=null)
		{
			if(attachment!=null && res==0)
			{
			}
		}

		
	}

	/// <summary>
	/// Walks up recursively so the highest inactive ancestor is switched on first, then each level
	/// below it, and finally the child. The walk stops at the first parent that is already active
	/// in the hierarchy.
	/// </summary>
	private void ActiveParents(GameObject child)
	{
		GameObject parent = child.transform.parent.gameObject;
		
		if(!parent.activeInHierarchy)
		{
			ActiveParents(parent);
			parent.SetActive(true);
		}
		
		child.SetActive(true);
	}
	
	public List<GameObject> OnSyncMailList()
	{
		if(CGameMailBox.Instance==null)return null;
		
		List<GameObject> objItems = new List<GameObject>();
		
		if(!UIProperty.MailListControl.gameObject.active){ActiveParents(UIProperty.MailListControl.gameObject);}//sometime SetActive called before "OnEnable", add Active_Parent to prevent that case
		
		if(UIProperty!=null && UIProperty.MailListControl!=null)
		{
			Dictionary<int, Mail> mails = CGameMailBox.Instance.MailInbox;
			List<Mail> mailList = new List<Mail>();
			mailList.AddRange(mails.Values); // dictionary is no-sence to order, so we convert it to list

			//clear
			UIProperty.MailListControl.Clear();

			int newMailCount = 0;
			int totalSize = mailList.Count;
			// Runs backwards over the dictionary's values, so entries A, B, C become bars C, B, A.
			for(int i = totalSize - 1 ; i >= 0 ; i--)
			{
				Mail mail = mailList[i];
				
				GameObject objItem = UIProperty.MailListControl.Add();
				
				// A bar that fails to be created or lacks UIMailBarControl is skipped. In that
				// case objItems can be shorter than totalSize, while the counter still shows
				// totalSize.
				if(objItem==null)continue;
				
				UIMailBarControl item = objItem.GetComponent<UIMailBarControl>();
				if(item==null)continue;
				
				item.MailItem = mail;
				
				if(!mail.IsReaded)
					newMailCount++;
				
				objItems.Add(objItem);
			}
			
			//set list's info
			UIProperty.MailListControl.ListCounter = totalSize.ToString();

            // Read and new states have just changed, so every badge, the mail count among them, is
            // recounted.
            UIStaterUnit.RefreshAll();
			
			// start Menu Btn Animation
			List<GameObject> uiAnimControlerList = new List<GameObject>();
			// need to active parent gameObject first
			ActiveParents(uiAnimControler.gameObject);
			for(int btnIndex = 0 ; btnIndex < objItems.Count ; btnIndex++)
			{
				// Each bar must carry UIMailBarProperty, whose animationObject is handed to the
				// menu animation.
				uiAnimControlerList.Add(objItems[btnIndex].GetComponent<UIMailBarProperty>().animationObject);
			}

			uiAnimControler.menuBtns = uiAnimControlerList;

			uiAnimControler.PlayMenuBtns(true);
			uiAnimControler.PlayTitleAnimation(true);

			// Registers the back action again, since LeavePageDelay clears it.
			UISceneManager.Instance.SetBackPage(gameObject, "ClosePage");
		}
		
		return objItems;
		
	}

	public void OnAttachmentGot(bool result, Mail.Attachment attachment, Card card)
	{
        //refresh to normal
        RefreashDragPanel();
        UIProperty.PageManagerControl.ShowDefaultPage();

		//sync mail list
		List<GameObject> mailUnitList = OnSyncMailList();

		uiAnimControler.PlayTitleAnimation(true);

        // Finishes tutorial part 4 step 1 and starts step 2, a gacha teaching screen, on the
        // tutorial panel.
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 4)
        {
            //destroy current teaching and record history
            NewPlayerTeaching.Instance.RecordTeachingPart(4, 1);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

            GameObject G1 = NewPlayerTeaching.Instance.CreatTeachingScreen(UIManager.Instance.teachingScreenPanel, 4, 2);
            G1.GetComponent<GRGachaTeaching>().StartTeaching();

        }
	}
	
	private void RefreashDragPanel()
	{
		//reset content jump to left-top
		Vector3 tempPosition = dragPanel.transform.localPosition;
		// Only y is reset, which scrolls the list back to its top. The x and z values are kept.
		dragPanel.transform.localPosition = new Vector3(tempPosition.x, 0, tempPosition.z);
		
		//clear clipper
		Vector4 tempClip = dragPanel.GetComponent<UIPanel>().clipRange;
		// The clip range's y is set back to -50 to match the reset position.
		tempClip.y = -50.0f;
		dragPanel.GetComponent<UIPanel>().clipRange = tempClip;
	}
	
	public UIMailBoxMainProperty UIProperty
	{
		get{
			return m_UIProperty;
		}
	}

	public static UIMailBoxMainControl Instance
	{
		get
		{
			return m_Inst;
		}
	}

	/// <summary>
	/// Plays the leave animation and waits only if the menu is not already out. Otherwise the
	/// callback runs at once. The back action is cleared afterwards.
	/// </summary>
	IEnumerator LeavePageDelay( float waitSec, CallBackDelegate function)
	{	
		if(!menuOut)
		{
			menuOut = true;
			menuIn = false;
			uiAnimControler.PlayUIAnimation(false);
			yield return new WaitForSeconds(waitSec);
		}
		if(function!=null)function();

		UISceneManager.Instance.SetBackPage(null, null);
	}

	/// <summary>
	/// Follows the same menuOut rule as LeavePageDelay, then opens page 0, the mail content pop-up.
	/// </summary>
	IEnumerator ShowPageDelay( float waitSec )
	{	
		if(!menuOut)
		{
			menuOut = true;
			menuIn = false;
			uiAnimControler.PlayUIAnimation(false);
			yield return new WaitForSeconds(waitSec);
		}
		UIProperty.PageManagerControl.ShowPage(0);
	}
	
	/// <summary>
	/// UIPageManagerControl.HideDefaultPageDelay sends "LeaveFunction" to its default page, and the
	/// message lands here when that page carries this component.
	/// </summary>
	public void LeaveFunction()
	{
		if(!menuOut)
		{
			menuOut = true;
			menuIn = false;
			uiAnimControler.PlayUIAnimation(false);
		}
	}
	
	
}
