// Friends, helpers and mail: what the other menu's pages and prefabs hold for them. The contact page and the
// mailbox are pages 0 and 1 (eUIPage.Mail) of the other menu's page manager (SubWindowManager.Pages[5]);
// the helper list is the prefab a mission opens before it starts (MissionEventManager.SupportListRef).
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        static void ContactMailPages(SubWindowManager sub)
        {
            // The other menu's GameObject (sub.Pages[5]) must already carry a UIPageManager. Its
            // Pages array is replaced here by a fresh two-slot array.
            GameObject other = sub.Pages[5];
            UIPageManager pages = other.GetComponent<UIPageManager>();
            pages.Pages = new GameObject[2];
            pages.Pages[0] = ContactPage(other);
            // eUIPage.Mail must equal 1 for both pages to fit: 0 would overwrite the contact page
            // in slot 0, and 2 or more would throw IndexOutOfRangeException.
            pages.Pages[(int)eUIPage.Mail] = MailPage(other);

            // the home page's ways in, with the counts of unread mails and friend requests
            Badge(Button(Child(sub.Pages[6], "Mail"), sub.gameObject, "ShowMailPage")).CheckMail = true;
            // The Friends button on the home page sends ShowFriendPage to the SubWindowManager's
            // object. Its badge turns on CheckInviter, while the mail badge turns on CheckMail.
            Badge(Button(Child(sub.Pages[6], "Friends"), sub.gameObject, "ShowFriendPage")).CheckInviter = true;
        }

        static UIStaterUnit Badge(GameObject go)
        {
            // The UIStaterUnit sits on the button object itself and keeps the UILabel of its Count
            // child and the UISprite of its Badge child.
            UIStaterUnit badge = go.AddComponent<UIStaterUnit>();
            badge.StateLabel = Label(go, "Count").GetComponent<UILabel>();
            badge.Background = Sprite(go, "Badge").GetComponent<UISprite>();
            return badge;
        }

        // The contact page: the default page (friend list, inviter list, search by id), the friend page and the
        // inviter page, which also shows the player's own id to give to friends (UISharePageProperty).
        static GameObject ContactPage(GameObject parent)
        {
            GameObject go = Child(parent, "ContactPage");
            // The contact page starts inactive until it is opened.
            go.SetActive(false);
            UIPageManagerControl pages = go.AddComponent<UIPageManagerControl>();
            go.AddComponent<UIContactMainControl>();
            UIContactMainProperty property = go.AddComponent<UIContactMainProperty>();
            // A single ContactInfoBar prefab is built here and handed to both list pages as their
            // item template.
            GameObject bar = ContactBarPrefab();

            GameObject home = Child(go, "Default");
            UIContactDefaultPageProperty homePage = home.AddComponent<UIContactDefaultPageProperty>();
            homePage.mainPageManager = go;
            homePage.uiAnimControler = home.AddComponent<UIAnimationControler>();
            homePage.m_TitleLabel = ControlLabel(home, "Title");
            // The friend and inviter labels are turned into buttons whose messages go to the
            // contact page root go, not to the home page. Each stored field is the UILabel
            // component of that label object.
            homePage.m_FriendListLabel = Button(Label(home, "FriendList"), go, "ShowFriendPage").GetComponent<UILabel>();
            homePage.m_InviterListLabel = Button(Label(home, "InviterList"), go, "ShowInviterPage").GetComponent<UILabel>();
            homePage.m_SearchContactLabel = Label(home, "SearchTitle").GetComponent<UILabel>();
            // Back on the default page sends OnBack to home itself.
            Button(Child(home, "Back"), home, "OnBack");

            GameObject search = Child(home, "Search");
            UIContactSearcherControl searcher = search.AddComponent<UIContactSearcherControl>();
            // The search gets its own page manager. Box is its default page, holding the ID input
            // and the OK button, and Found and Fail become its floating pages in that order.
            searcher.m_PageManager = search.AddComponent<UIPageManagerControl>();
            searcher.m_PageManager.DefaultPage = Child(search, "Box");
            searcher.m_IDInput = Input(searcher.m_PageManager.DefaultPage, "ID").GetComponent<UIInput>();
            Button(Child(searcher.m_PageManager.DefaultPage, "OK"), search, "OnSearch");
            GameObject found = Child(search, "Found");
            searcher.m_FoundInfoBar = ContactBar(found, "Contact");
            Button(Child(found, "Invite"), search, "OnInvite");
            Button(Child(found, "Cancel"), search, "OnCancel");
            GameObject fail = Child(search, "Fail");
            // The not-found message is set here in code as a fixed English string.
            Label(fail, "Message").GetComponent<UILabel>().text = "No player has this ID.";
            Button(Child(fail, "OK"), search, "OnCancel");
            Floating(searcher.m_PageManager, found, fail);

            UIFriendPageManagerControl friendPage = ContactListPage<UIFriendPageManagerControl>(go, "FriendPage", bar);
            GameObject friends = friendPage.gameObject;
            friendPage.m_TitleLabel = ControlLabel(friends, "Title");
            friendPage.m_SortLabel = ControlLabel(Button(Child(friends, "Sort"), friends, "OnSortButtonClick"), "Label");
            // The friend page's mainPageManager is the contact page's UIPageManagerControl, so it
            // can reach the default page and its sibling.
            friendPage.mainPageManager = pages;

            UIInviterPageManagerControl inviterPage = ContactListPage<UIInviterPageManagerControl>(go, "InviterPage", bar);
            GameObject inviters = inviterPage.gameObject;
            inviterPage.m_TitleLabel = ControlLabel(inviters, "Title");
            inviterPage.m_SortLabel = ControlLabel(Button(Child(inviters, "Sort"), inviters, "OnSortButtonClick"), "Label");
            // The inviter page's DragPanel is found by name under the inviter object, where
            // ContactListPage made it. transform.Find returns null when nothing matches, and
            // .gameObject would then throw.
            inviterPage.m_DragPanel = inviters.transform.Find("DragPanel").gameObject;
            inviterPage.mainPageManager = pages;
            UISharePageProperty share = inviters.AddComponent<UISharePageProperty>();
            // The share component reuses the inviter page's animation controller instead of adding
            // another one.
            share.uiAnimControler = inviterPage.uiAnimControler;
            share.m_MyInviteIDLabel = Label(inviters, "MyInviteID").GetComponent<UILabel>();
            share.m_InviteIDLabel = Label(inviters, "InviteID").GetComponent<UILabel>();
            share.m_DescriptionLabel = Label(inviters, "Description").GetComponent<UILabel>();

            pages.DefaultPage = home;
            // The friend page is Pages[0] and the inviter page Pages[1]. The contact page has no
            // floating or pop-out pages.
            pages.Pages = new GameObject[] { friends, inviters };
            pages.FloatingPages = new GameObject[0];
            pages.PopOut = new GameObject[0];
            property.m_FriendPageManagerControl = friendPage;
            property.m_InviterPageManagerControl = inviterPage;
            property.m_ContactSearcherControl = searcher;
            return go;
        }

        // a list page: its list of contact bars, the confirm and result pop-ups and the back button
        static T ContactListPage<T>(GameObject parent, string name, GameObject bar) where T : UIContactPageManagerControl
        {
            GameObject go = Child(parent, name);
            go.SetActive(false);
            T page = go.AddComponent<T>();
            // Each list page has its own UIPageManagerControl for its confirm and result pop-ups,
            // and a separate animation controller.
            page.m_PageManager = go.AddComponent<UIPageManagerControl>();
            page.uiAnimControler = go.AddComponent<UIAnimationControler>();
            Button(Child(go, "Back"), go, "OnBack");
            GameObject drag = Child(go, "DragPanel");
            drag.AddComponent<UIPanel>();
            GameObject list = Child(drag, "List");
            ListManager items = ListOf(list, bar);
            page.m_ListManager = list.AddComponent<UIContactListManagerControl>();
            // The list manager keeps a back-reference to its page and wraps the ListManager that
            // holds the shared contact bar as its item template.
            page.m_ListManager.PageManagerControl = page;
            page.m_ListManager.m_listMgr = items;
            page.m_ListManager.m_counterLabel = ControlLabel(go, "Count");

            GameObject confirm = Child(go, "Confirm");
            UIContactConfirmActionPageProperty confirmPage = page.m_ConfirmActionProperty = confirm.AddComponent<UIContactConfirmActionPageProperty>();
            confirmPage.TitleLabel = Label(confirm, "Title").GetComponent<UILabel>();
            confirmPage.DescriptionLabel = Label(confirm, "Description").GetComponent<UILabel>();
            confirmPage.InfoBarProperty = ContactBar(confirm, "Contact");
            confirmPage.ConfirmButton = Button(Child(confirm, "OK"), confirm, "OnConfirm");
            confirmPage.ConfirmLabel = ControlLabel(confirmPage.ConfirmButton, "Label");
            confirmPage.CancelButton = Button(Child(confirm, "Cancel"), confirm, "OnCancel");
            confirmPage.CancelLabel = ControlLabel(confirmPage.CancelButton, "Label");
            GameObject result = Child(go, "Result");
            UIContactResultPageProperty resultPage = page.m_ResultProperty = result.AddComponent<UIContactResultPageProperty>();
            resultPage.TitleLabel = Label(result, "Title").GetComponent<UILabel>();
            resultPage.DescriptionLabel = Label(result, "Description").GetComponent<UILabel>();
            resultPage.ConfirmLabel = ControlLabel(Button(Child(result, "OK"), result, "OnConfirm"), "Label");
            // The confirm pop-up becomes floating page 0 and the result pop-up floating page 1.
            Floating(page.m_PageManager, confirm, result);
            return page;
        }

        // floating pop-ups of a page, in the order the page's code numbers them; hidden until shown
        static void Floating(UIPageManagerControl pages, params GameObject[] floating)
        {
            // A manager set up this way uses only floating pages: Pages and PopOut become empty
            // arrays, and each floating page is hidden until code shows it.
            pages.Pages = new GameObject[0];
            pages.PopOut = new GameObject[0];
            pages.FloatingPages = floating;
            foreach (GameObject p in floating) p.SetActive(false);
        }

        static ListManager ListOf(GameObject go, GameObject item)
        {
            ListManager list = go.AddComponent<ListManager>();
            // item may be null, as the helper list passes it; that list then keeps its own
            // template elsewhere.
            list.ItemReference = item;
            list.List = Child(go, "Grid");
            list.List.AddComponent<UIGrid>();
            // The item grid is the Grid child with a UIGrid, and ScriptCompount starts as an empty
            // array.
            list.ScriptCompount = new Component[0];
            return list;
        }

        // one contact: head icon, name, level, offline time; tapping it shows the card, Remove and Add act on it
        static GameObject ContactBarPrefab()
        {
            GameObject go = Prefab("ContactInfoBar");
            ContactBarFields(go);
            // Only this list template gets the Detail, Remove and Add buttons. The bars built in
            // place through ContactBar (search result, confirm pop-up, helper) carry the fields
            // only.
            Button(Child(go, "Detail"), go, "ShowContactDetail");
            Button(Child(go, "Remove"), go, "RemoveContact");
            Button(Child(go, "Add"), go, "AddContact");
            return go;
        }

        static UIContactInfoBarProperty ContactBar(GameObject parent, string name)
        {
            return ContactBarFields(Child(parent, name));
        }

        static UIContactInfoBarProperty ContactBarFields(GameObject go)
        {
            // The control and property components sit on the same object. The head icon and labels
            // are looked up directly under it, and Tween is the object that gets animated.
            go.AddComponent<UIContactInfoBarControl>();
            UIContactInfoBarProperty bar = go.AddComponent<UIContactInfoBarProperty>();
            bar.HeadIconRef = HeadIcon(go, "Head");
            bar.NumberValueLabel = ControlLabel(go, "Value");
            bar.NameLabel = ControlLabel(go, "Name");
            bar.LvLabel = ControlLabel(go, "Level");
            bar.OfflineTimeLabel = ControlLabel(go, "Offline");
            bar.animationObject = Child(go, "Tween");
            return bar;
        }

        static NGUIControlLabel ControlLabel(GameObject parent, string name)
        {
            GameObject go = Label(parent, name);
            // NGUIControlLabel wraps the UILabel on the object that Label returned.
            NGUIControlLabel label = go.AddComponent<NGUIControlLabel>();
            label.LabelReference = go.GetComponent<UILabel>();
            return label;
        }

        // The mailbox: the inbox list (the default page) and the pop-up that reads a mail and takes its attachment.
        static GameObject MailPage(GameObject parent)
        {
            GameObject go = Child(parent, "MailPage");
            // The mailbox starts inactive.
            go.SetActive(false);
            UIPageManagerControl pages = go.AddComponent<UIPageManagerControl>();
            UIMailBoxMainControl main = go.AddComponent<UIMailBoxMainControl>();
            UIMailBoxMainProperty property = go.AddComponent<UIMailBoxMainProperty>();
            // The mailbox's mainPageManager is the other menu's GameObject, not the mailbox's own
            // page manager.
            main.mainPageManager = parent;
            main.uiAnimControler = go.AddComponent<UIAnimationControler>();
            Button(Child(go, "Back"), go, "ClosePage");

            GameObject inbox = Child(go, "Inbox");
            main.dragPanel = Child(inbox, "DragPanel");
            main.dragPanel.AddComponent<UIPanel>();
            GameObject list = Child(main.dragPanel, "List");
            // A fresh MailBar prefab is built for the inbox list, and the list control keeps a
            // back-reference to the main control.
            ListManager items = ListOf(list, MailBarPrefab());
            UIMailListControl listControl = list.AddComponent<UIMailListControl>();
            listControl.m_PageControl = main;
            listControl.m_listMgr = items;
            listControl.m_counterLabel = ControlLabel(inbox, "Count");

            GameObject content = Child(go, "Content");
            // The mail content pop-up is the mailbox's only entry in Pages and starts hidden.
            content.SetActive(false);
            UIMailContentProperty popup = content.AddComponent<UIMailContentProperty>();
            popup.m_TitleLabel = Label(content, "Title").GetComponent<UILabel>();
            popup.m_ContextLabel = Label(content, "Context").GetComponent<UILabel>();
            // Take sends OnButton1Click and Close sends OnButton2Click, both to the content pop-up
            // rather than to the mailbox root.
            popup.m_ConfirmButtonLabel = ControlLabel(Button(Child(content, "Take"), content, "OnButton1Click"), "Label");
            popup.m_CancelButtonLabel = ControlLabel(Button(Child(content, "Close"), content, "OnButton2Click"), "Label");

            pages.DefaultPage = inbox;
            pages.Pages = new GameObject[] { content };
            pages.FloatingPages = new GameObject[0];
            pages.PopOut = new GameObject[0];
            property.m_MailListControl = listControl;
            property.m_PageManagerControl = pages;
            property.m_PopInfoProperty = popup;
            return go;
        }

        // one mail: sender, date, title, the attachment's icon; tapping it reads the mail
        static GameObject MailBarPrefab()
        {
            GameObject go = Prefab("MailBar");
            go.AddComponent<UIMailBarControl>();
            UIMailBarProperty bar = go.AddComponent<UIMailBarProperty>();
            bar.HeadIconRef = HeadIcon(go, "Head");
            bar.IsNewSprite = Sprite(go, "New");
            bar.ReceivedButton = Child(go, "Received");
            // The Pick sprite is looked up under the bar root, not under the Received child.
            bar.ReceivedPick = Sprite(go, "Pick").GetComponent<UISprite>();
            bar.SenderLabel = Label(go, "Sender").GetComponent<UILabel>();
            bar.SendTimeLabel = Label(go, "Date").GetComponent<UILabel>();
            bar.TitleLabel = Label(go, "Title").GetComponent<UILabel>();
            bar.animationObject = Child(go, "Tween");
            // Tapping the Read child sends ReadMail to the bar itself.
            Button(Child(go, "Read"), go, "ReadMail");
            return go;
        }

        // The helper list a mission opens (MissionEventManager.ShowSupportList): friends and other players to pick.
        // after a mission won with a helper: the helper, and whether to invite it as a friend (MissionEventManager.SupportInviterRef)
        public static GameObject SupportInviterPrefab()
        {
            GameObject go = Prefab("SupportInviter");
            UIInviteSupportControl page = go.AddComponent<UIInviteSupportControl>();
            // The helper's bar is built in place through ContactBar, so it has no Detail, Remove
            // or Add buttons.
            page.supportInfoBar = ContactBar(go, "Helper");
            page.askPage = Child(go, "Ask");
            // The Invite and Cancel buttons live under Ask and the OK button under Sent, but all
            // three send their message to the prefab root.
            Button(Child(page.askPage, "Invite"), go, "OnConfirmClick");
            Button(Child(page.askPage, "Cancel"), go, "OnCancelClick");
            page.resultPage = Child(go, "Sent");
            Button(Child(page.resultPage, "OK"), go, "OnOKClick");
            return go;
        }

        public static GameObject SupportListPrefab()
        {
            GameObject go = Prefab("SupportList");
            SupportList page = go.AddComponent<SupportList>();
            // SupportList keeps the SupportButton template itself, which is why the list below is
            // given a null item.
            page.supportButtonRef = SupportButtonPrefab();
            page.list = Child(go, "List");
            // ListOf's returned ListManager is discarded; the component stays on the List child.
            ListOf(page.list, null);
            page.titleName = Label(go, "Title");
            page.titleShadow = Label(go, "TitleShadow");
            page.uiAnimControler = go.AddComponent<UIAnimationControler>();
            page.stringManager = Strings(go);
            Button(Child(go, "Sort"), go, "OnSortButtonClick");
            Button(Child(go, "Back"), go, "OnBackButtonClick");
            return go;
        }

        static GameObject SupportButtonPrefab()
        {
            GameObject go = Prefab("SupportButton");
            SupportButton button = go.AddComponent<SupportButton>();
            // The UIButtonMessage is added straight onto the button root and kept in buttonMsg.
            button.buttonMsg = go.AddComponent<UIButtonMessage>();
            button.supportName = Label(go, "Name");
            button.supportType = Label(go, "Type");
            button.supportIcon = Sprite(go, "TypeIcon");
            button.supportLV = Label(go, "Level");
            button.supportPoint = Label(go, "Point");
            button.cardIcon = Sprite(go, "Icon");
            button.cardElement = Sprite(go, "Element");
            button.cardLVMax = Sprite(go, "LvMax");
            // Five rank stars and two level digits, matching the layout of the card cells.
            button.cardRank = Sprites(go, "Star", 5);
            button.cardLV = Sprites(go, "LvDigit", 2);
            button.animationObject = Child(go, "Tween");
            return go;
        }
    }
}
