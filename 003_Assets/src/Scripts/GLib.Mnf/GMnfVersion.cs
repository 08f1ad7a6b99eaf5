/*
 * Holds a four-part version number (product, major, minor, modify), a comment, and date and time
 * strings stamped from the local clock at construction. Only the four numbers go through
 * GUtStream, each as 32 bits in a fixed order, so SerializeFrom must read data written by
 * SerializeTo. Date, time and comment are not serialized, so an object read back keeps the stamp
 * of its own construction.
 */
using System;

namespace GLib
{

    public class GMnVersion
    {
        private UInt32 m_iProductNo;
        private UInt32 m_iMajorNo;
        private UInt32 m_iMinorNo;
        private UInt32 m_iModifyNo;

        private string m_sDate;
        private string m_sTime;
        private string m_sComment;

        public GMnVersion()
        {
            m_iProductNo = 0;
            m_iMajorNo = 0;
            m_iMinorNo = 0;
            m_iModifyNo = 0;
            m_sDate = DateTime.Now.ToString("yyyy.MM.dd");
            // "hh" gives the hour on a 12-hour clock.
            m_sTime = DateTime.Now.ToString("hh:mm:ss");
            m_sComment = string.Empty;
        }

        public GMnVersion(UInt32 iProductNo, UInt32 iMajorNo, UInt32 iMinorNo, UInt32 iModifyNo, string sComment)
        {
            m_iProductNo = iProductNo;
            m_iMajorNo = iMajorNo;
            m_iMinorNo = iMinorNo;
            m_iModifyNo = iModifyNo;
            m_sDate = DateTime.Now.ToString("yyyy.MM.dd");
            m_sTime = DateTime.Now.ToString("hh:mm:ss");
            m_sComment = sComment;
        }

        /// <summary>
        /// Copies every field, including the source's date and time stamp, instead of taking a new
        /// one.
        /// </summary>
        public GMnVersion(GMnVersion rhs)
        {
            m_iProductNo = rhs.m_iProductNo;
            m_iMajorNo = rhs.m_iMajorNo;
            m_iMinorNo = rhs.m_iMinorNo;
            m_iModifyNo = rhs.m_iModifyNo;
            m_sDate = rhs.m_sDate;
            m_sTime = rhs.m_sTime;
            m_sComment = rhs.m_sComment;
        }

        public UInt32 ProductNo()
        { return m_iProductNo; }
        public UInt32 MajorNo()
        { return m_iMajorNo; }
        public UInt32 MinorNo()
        { return m_iMinorNo; }
        public UInt32 ModifyNo()
        { return m_iModifyNo; }
        public string Comment()
        { return m_sComment; }
        public string Date()
        { return m_sDate; }
        public string Time()
        { return m_sTime; }
        /// <summary>
        /// Joins the date and time with one space, in the form yyyy.MM.dd hh:mm:ss.
        /// </summary>
        public string DateTimeString()
        {
            return m_sDate + " " + m_sTime;
        }

        public void SerializeTo(GUtStream pStream)
        {
            pStream.Write(m_iProductNo, 32);
            pStream.Write(m_iMajorNo, 32);
            pStream.Write(m_iMinorNo, 32);
            pStream.Write(m_iModifyNo, 32);
        }

        public void SerializeFrom(GUtStream pStream)
        {
            // Reads the fields in the same order SerializeTo writes them: product, major, minor,
            // modify.
            pStream.Read(ref m_iProductNo, 32);
            pStream.Read(ref m_iMajorNo, 32);
            pStream.Read(ref m_iMinorNo, 32);
            pStream.Read(ref m_iModifyNo, 32);
        }
    }
}
