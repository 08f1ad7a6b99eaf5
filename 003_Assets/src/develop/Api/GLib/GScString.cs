/*
 * Wraps a string as a sync element with a maximum length and an ANSI or wide encoding fixed at
 * construction. The encoding flag selects the class type id, the ToValue assignment, and the
 * stream read and write calls, so both ends need the same flag. Local changes pass _SetValue's
 * modifiable check and then __SetValue, which flags the change and calls Update. SerializeFrom
 * calls __SetValue directly and so skips that check.
 */
using System;

namespace GLib.Network
{
    public class GScString : GScElement
    {
        private string _m_sString;
        private uint _m_iMaxLength;
        private readonly bool _m_bUnicode;

        public GScString(bool bUnicode)
        {
            _m_sString = string.Empty;

            _m_iMaxLength = 1024;
            SetMaxLength((int)_m_iMaxLength);

            _m_bUnicode = bUnicode;
        }

        /// <summary>
        /// A null pcStr makes SetMaxLength throw when it reads Length.
        /// </summary>
        public GScString(string pcStr, int iMaxLength, bool bUnicode)
        {
            _m_sString = pcStr;
            _m_iMaxLength = (uint)iMaxLength;
            SetMaxLength((int)_m_iMaxLength);

            _m_bUnicode = bUnicode;
        }

        GScString(GScString rhs, int iMaxLength)
        {
            _m_sString = rhs._m_sString;
            _m_iMaxLength = (uint)iMaxLength;
            SetMaxLength((int)_m_iMaxLength);

            _m_bUnicode = rhs._m_bUnicode;
        }

        ~GScString()
        { 
        }

        /// <summary>
        /// class type , type id
        /// </summary>
        public override int ClassType()
        {
            if (_m_bUnicode)
                return (int)GLib.Network.GScClsType.scSCHER_CLS_TP_BASE_STR_W;
            else
                return (int)GLib.Network.GScClsType.scSCHER_CLS_TP_BASE_STR_A;
        }

        public string value
        {
            get { return this.Value(); }    // Return the value.
            set { this.Assign(value); }     // Set the value.
        }

        public string Value()
        {
            return _m_sString;
        }

        /// <summary>
        /// Cuts the current string to its first iMaxLen characters. For example, "abcdef" with 4
        /// gives len 2, iStart 4 and "abcd". A negative argument cast to uint becomes huge, so
        /// nothing is cut.
        /// </summary>
        public void SetMaxLength(int iMaxLen)
        {
            _m_iMaxLength = (uint)iMaxLen;
            if (_m_sString.Length > _m_iMaxLength)
            {
                int len = _m_sString.Length - (int)_m_iMaxLength;
                int iStart = _m_sString.Length - len;

                _m_sString = _m_sString.Remove(iStart, len);
            }
        }

        public int Length()
        {
            return _m_sString.Length;
        }

        public void Assign(string s)
        {
            _SetValue(s);
        }

        public override void ToValue(ValueType theValue)
        {
            if (_m_bUnicode)
                theValue.AssignStringW(this.Value());
            else
                theValue.AssignString(this.Value());
        }

        /// <summary>
        /// With bEmptyFlag, a bool goes first and an empty string writes nothing more; otherwise
        /// the encoding flag picks the wide or narrow string writer.
        /// </summary>
        public override bool SerializeTo(GUtMemoryStream pStream,
            bool bEmptyFlag)
        {
            if (bEmptyFlag)
            {
                bool bEmptyFlagW = _m_sString == string.Empty;
                pStream.Write(bEmptyFlagW);
                if (bEmptyFlagW)
                    return true;
            }

            if (_m_bUnicode)
                return pStream.WriteStringW(_m_sString);
            else
                return pStream.WriteString(_m_sString);
        }

        /// <summary>
        /// An empty flag stores the empty string even when bIgnore is set; otherwise bIgnore only
        /// skips storing the string that was read.
        /// </summary>
        public override bool SerializeFrom(GUtMemoryStream pStream,
            bool bIgnore, bool bEmptyFlag)
        {
            if (bEmptyFlag && _ReadIsEmpty(pStream))
            {
                this.__SetValue(string.Empty, true);
                return true;
            }

            string pString = string.Empty;
            bool bRslt = false;
            if (_m_bUnicode)
                bRslt = pStream.ReadStringW(ref pString);
            else
                bRslt = pStream.ReadString(ref pString);

            if (bRslt && !bIgnore) this.__SetValue(pString, true);
            return bRslt;
        }

        /// <summary>
        /// A different class type copies nothing but still returns true; only null returns false.
        /// </summary>
        public override bool SyncFrom(GScElement pElement)
        {
            if (pElement == null)
                return false;

            if (this.ClassType() == pElement.ClassType())
            {
                this.Assign(((GScString)pElement).Value());
            }
            return true;
        }

        public override bool SerializeFormat(GUtMemoryStream pStream, bool bWrite)
        {
            if (bWrite)
                return SerializeFormatTo(pStream);
            return SerializeFormatFrom(pStream);
        }

        /// <summary>
        /// The max length goes out as 32 bits after the base format; a failure rewinds the stream
        /// to the saved bit position.
        /// </summary>
        bool SerializeFormatTo(GUtMemoryStream pStream)
        {
            int nOldPos = (int)pStream.GetPosBit();

            if (_SerializeFormatTo(pStream)
                && pStream.Write((int)_m_iMaxLength, 32)
                && pStream.GetLastError(false) == GUtStream.STREAM_OK)
                return true;

            pStream.Seek(nOldPos, true);
            return false;
        }

        /// <summary>
        /// The max length read here is stored without truncating the current string.
        /// </summary>
        bool SerializeFormatFrom(GUtMemoryStream pStream)
        {
            if (!_SerializeFormatFrom(pStream))
                return false;

            if (!pStream.Read(ref _m_iMaxLength, 32)) return false;
            return true;
        }

        internal void _SetValue(string ps)
        {

            if (!_IsModifiable()) return;

            __SetValue(ps, true);
        }

        /// <summary>
        /// A string longer than the maximum is stored whole here and only a debug message is
        /// printed; truncation happens only in SetMaxLength.
        /// </summary>
        internal void __SetValue(string pws, bool bCheckSendChangeNow)
        {
            if (_m_sString != pws)
            {
                _m_bChanged = true;

                _m_sString = pws;

                if (_m_sString.Length > _m_iMaxLength)
                {
                    GUtDebug.Print("GScStringW::__SetValue() warning !", 
                        string.Format("_m_sString out of length, cut it out ! (elementID:{0})", ElementID()));
                }

                this.Update(bCheckSendChangeNow);
            }
        }
    };
}
