/*
 * Shows a full-screen console in Unity's immediate-mode GUI, with a one-line command box. Messages
 * live in pages (CPage), and the constructor installs a page fed by GUtDebug output. OnUpdateGUI
 * is called during a GUI pass; it copies the current page into the fixed m_Lines window only when
 * the page is dirty. Pressing Return in the box appends the typed text to the current page and
 * sends it to a named GameObject as OnConsoleCommand. Each page keeps its own scroll position in
 * m_icurrPage, counted in screens back from the newest message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GLib
{
    public class GUtConsoleScreen
    {
        public class CPage
        {
            /// <summary>
            /// Set by AddPage to the screen that owns this page.
            /// </summary>
            internal GUtConsoleScreen m_ConsoleScreen;
            public string PageName;
            /// <summary>
            /// How many screens back from the newest message this page is scrolled; 0 shows the
            /// latest rows (see _ShowPage).
            /// </summary>
            public int m_icurrPage;
            public List<string> m_sMessage;
            public int m_iMaxLine;
            /// <summary>
            /// Set by AddMessage and cleared by _ShowPage; OnUpdateGUI re-renders the rows only
            /// while it is true.
            /// </summary>
            internal bool m_bDirty;

            public CPage()
            {
                PageName = string.Empty;
                m_sMessage = new List<string>();
                m_iMaxLine = 200;
                m_bDirty = false;
            }

            public virtual void AddMessage(string s)
            {
                m_sMessage.Add(s);
                m_bDirty = true;
            }

            public void ChangeMessage(int iIdx, string s)
            {
                // An index outside the list is ignored. m_bDirty is left unchanged, so the new
                // text reaches the screen the next time _ShowPage runs.
                if (iIdx >= 0 && iIdx < m_sMessage.Count)
                {
                    m_sMessage[iIdx] = s;
                }
            }
        }

        public class CConsolePage : CPage, IDisposable
        {
            public CConsolePage() 
            {
                // Subscribes to GUtDebug output so that each printed line is appended to this
                // page.
                GUtDebug.AttachEvent(OnConsolePrint);
            }

            public void Dispose()
            {
                GUtDebug.AttachEvent(null);
            }
            public override void AddMessage(string s)
            {
                // Keeps at most m_iMaxLine messages (200 by default) by dropping the oldest one
                // whenever the count goes over.
                m_sMessage.Add(s);
                if (m_sMessage.Count > m_iMaxLine)
                {
                    m_sMessage.RemoveAt(0);
                }
                m_bDirty = true;
            }

            private void OnConsolePrint(string s, DebugLevel level)
            {
                AddMessage(s);
            }
        }

        List<CPage> m_mapPages;
        int m_iCurrPage;
        CPage m_currPage;

        bool m_bShow;
        bool m_bShowInput;
        bool m_bShowBackgroud;
        /// <summary>
        /// Text currently on screen, one entry per visible row; its length is the screen size
        /// passed to the constructor.
        /// </summary>
        string[] m_Lines;
        string m_editString;

        string m_targetOBjName;
        Action<Rect, string> m_fnOnGUIOutput;

        /// <summary>
        /// Output area below the input row, starting 50 pixels down; OnUpdateGUI resizes it each
        /// call to follow the screen size.
        /// </summary>
        Rect m_rOutput = new Rect(0, 50, Screen.width, Screen.height - 50);
        public GUtConsoleScreen(int iScreenSize, string targetObjName)
        {
            m_mapPages = new List<CPage>();
            m_iCurrPage = 0;
            m_bShow = true;
            m_bShowInput = true;
            m_Lines = new string[iScreenSize];
            m_editString = "input here";
            AddPage(new CConsolePage());
            // m_iCurrPage starts at 0, so NextPage steps to 1, wraps back to 0 because only one
            // page exists, then selects and renders the console page.
            NextPage();

            m_targetOBjName = targetObjName;
        }

        public Action<Rect, string> fnOnGUIOutput
        {
            set
            {
                m_fnOnGUIOutput = value;
            }
        }
        public bool showBackgroud
        {
            get { return m_bShowBackgroud; }
            set { m_bShowBackgroud = value; }
        }
        public bool Show()
        {
            return m_bShow;
        }

        public void Show(bool bShow, bool bInput)
        {
            m_bShow = bShow;
            m_bShowInput = bInput;
        }

        public void OnUpdateGUI()
        {
            if (m_bShow)
            {
                // With the background off, GUIStyle.none draws an invisible full-screen box.
                GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, (m_bShowBackgroud ? GUI.skin.box : GUIStyle.none));
                if (m_currPage != null && m_currPage.m_bDirty)
                {
                    _ShowPage();
                }
                StringBuilder sb = new StringBuilder();
                // Rows are joined with line breaks into one string, drawn as a label or handed to
                // m_fnOnGUIOutput when that is set, so the caller can draw it instead.
                foreach (string s in m_Lines)
                {
                    sb.AppendLine(s);
                }

                m_rOutput.width = Screen.width;
                m_rOutput.height = Screen.height - 50;
                if (m_fnOnGUIOutput == null)
                {
                    GUI.Label(m_rOutput, sb.ToString());
                }else{
                    m_fnOnGUIOutput(m_rOutput, sb.ToString());
                }
            }
            if (m_bShowInput)
            {
                GUI.SetNextControlName("cmd");
                // The line above names this field "cmd"; _OnUpdate checks that name to tell
                // whether keystrokes belong to this field.
                m_editString = GUI.TextField(new Rect(0, 0, 200, 30), m_editString);
                _OnUpdate();
                
            }
        }
        protected void _OnUpdate()
        {
            Event e = Event.current;
            bool execCommand = false;
            if (GUI.GetNameOfFocusedControl() == "cmd")
            {
                // The command runs on the key-up of Return, and only while the field has focus;
                // the placeholder text is cleared as soon as the field is focused.
                execCommand = e != null && e.keyCode == KeyCode.Return && e.type == EventType.KeyUp;
                if (m_editString == "input here")
                {
                    m_editString = string.Empty;
                }
            }
            if (execCommand)
            {
                m_currPage.AddMessage(m_editString);
                string sCmd = m_editString;
                m_editString = string.Empty;
                // Redraws the field with the cleared text within the same GUI event.
                m_editString = GUI.TextField(new Rect(0, 0, 200, 30), m_editString);
                _ShowPage();
                GameObject go = GameObject.Find(m_targetOBjName);
                if (go != null)
                {
                    // The target receives the string array returned by Utility.StringSplit with a
                    // space separator.
                    string[] s = Utility.StringSplit(sCmd, ' ');
                    go.SendMessage("OnConsoleCommand", s);
                }
            }
        }


        public void AddPage(CPage page)
        {
            page.m_ConsoleScreen = this;
            m_mapPages.Add(page);
        }
        public CPage CurrentPage()
        {
            return m_currPage;
        }

        public void PageDown()
        {
            {
                // Moves one screen toward newer messages and stops at 0, the newest screen.
                m_currPage.m_icurrPage--;
                if (m_currPage.m_icurrPage < 0)
                {
                    m_currPage.m_icurrPage = 0;
                }
                _ShowPage();
            }
        }

        public void PageUp()
        {
            // Highest scroll value. With 250 messages and 20 rows, (250 + 20) / 20 = 13; there
            // _ShowPage clamps the start to 0 and shows the oldest 20 messages. m_Lines must not
            // be empty, or this division throws.
            int iMaxPage = (m_currPage.m_sMessage.Count + m_Lines.Length)/m_Lines.Length;
            {
                m_currPage.m_icurrPage++;
                if (m_currPage.m_icurrPage > iMaxPage)
                {
                    m_currPage.m_icurrPage = iMaxPage;
                }
                _ShowPage();
            }
        }

        public void NextPage()
        {
            // Wraps to 0 past the last page; with no pages it returns before m_currPage is
            // touched.
            m_iCurrPage++;
            if (m_iCurrPage >= m_mapPages.Count)
            {
                m_iCurrPage = 0;
            }

            if (m_mapPages.Count == 0)
            {
                return;
            }
            m_currPage = m_mapPages[m_iCurrPage];
            _ShowPage();
        }

        #region internal method
        internal void _ShowPage()
        {
            // Start of the visible window. With 250 messages, 20 rows and scroll 1, 250 - 2 * 20 =
            // 210, so the rows show messages 210 to 229. A negative start is clamped to 0.
            int iBeginPos = m_currPage.m_sMessage.Count - (m_currPage.m_icurrPage + 1) * m_Lines.Length;
            int idx = 0;
            if (iBeginPos < 0)
            {
                iBeginPos = 0;
            }
            for (int i = iBeginPos; i < m_currPage.m_sMessage.Count && idx < m_Lines.Length; ++idx, ++i)
            {
                m_Lines[idx] = m_currPage.m_sMessage[i];
            }
            // Rows past the last message are blanked so that text from an earlier render does not
            // remain.
            for (; idx < m_Lines.Length; ++idx)
            {
                m_Lines[idx] = string.Empty;
            }
            m_currPage.m_bDirty = false;
        }

        #endregion



    }
}
