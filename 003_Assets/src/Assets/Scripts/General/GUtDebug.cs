/*
 * Sends debug text to the console, to a log file stream when one is open, and to one attached
 * callback along with a level. The stream and the callback are static, so every caller in the
 * process shares them.
 */
using System;
using System.IO;
using System.Text;

namespace GLib
{
    public static class GUtDebug
    {
        public delegate void FnOnConsolePrint(string sInput, DebugLevel debugLv);
        static FnOnConsolePrint OnConsolePrint;
        private static FileStream m_File = null;
        private static void _OpenFile()
        {
            if (m_File != null)
                return;
        }
        public static void Print(string s)
        {
            _OpenFile();
            System.Console.WriteLine(s);
            if (m_File != null)
            {
                // ASCII encoding writes '?' for any non-ASCII character, and one byte of value 16
                // follows each message in the file.
                byte[] tmp = System.Text.Encoding.ASCII.GetBytes(s);
                m_File.Write(tmp, 0, tmp.Length);
                byte newline = 16;
                m_File.WriteByte(newline);
                m_File.Flush();
            }

            if (OnConsolePrint != null)
                OnConsolePrint(s, DebugLevel.Normal);
        }

        public static void Print(string s, string s2)
        {
            // Joins both parts with one space. Unlike the other overloads, this one does not flush
            // the stream after writing.
            string tmp = string.Format("{0} {1}", s, s2);
            System.Console.WriteLine(tmp);
            if (OnConsolePrint != null)
                OnConsolePrint(tmp, DebugLevel.Normal);
            if (m_File != null)
            {
                byte[] temp = System.Text.Encoding.ASCII.GetBytes(tmp);
                m_File.Write(temp, 0, temp.Length);
                byte newline = 16;
                m_File.WriteByte(newline);
            }
        }

        public static void Print(string s, DebugLevel lv)
        {
            _OpenFile();
            System.Console.WriteLine(s);
            if (m_File != null)
            {
                byte[] tmp = System.Text.Encoding.ASCII.GetBytes(s);
                m_File.Write(tmp, 0, tmp.Length);
                byte newline = 16;
                m_File.WriteByte(newline);
                m_File.Flush();
            }

            if (OnConsolePrint != null)
                OnConsolePrint(s, lv);
        }

        public static void AttachEvent(FnOnConsolePrint fn)
        {
            // Assignment replaces any earlier handler, so only the last function attached is
            // called; passing null stops the callbacks.
            OnConsolePrint = fn;
        }
    } // end GUtDebug class
}
