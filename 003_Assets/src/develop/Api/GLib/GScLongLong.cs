/*
 * Wraps a 64-bit integer as a sync element that holds a value and an allowed [min, max] range, and
 * writes it to a bit stream. Assign and the arithmetic operators go through _SetValue. That call
 * drops the write unless the element is modifiable, then hands off to __SetValue, which clamps or
 * logs, flags the change and calls Update. A narrowed range shrinks the wire form: SerializeTo
 * writes value minus min in the computed bit length, and SerializeFrom adds min back. Both ends
 * must therefore hold the same min and bit length. SerializeFormat writes and reads min and max.
 */
using System;

namespace GLib.Network
{
    internal class GScLongLong : GScElement
    {
        public const long MAX_VALUE = 9223372036854775807L;// ( 0x7fffffffffffffffi64 ) 9,223,372,036,854,775,807
        public const long MIN_VALUE = -9223372036854775808L;// ( 0x8000000000000000i64 ) -9,223,372,036,854,775,808

        /// <summary>
        /// Member field
        /// </summary>
        long _m_iVal;
        long _m_iMin;
        long _m_iMax;

        /// <summary>
        /// ctor, dtor
        /// </summary>
        public GScLongLong()
        {
            // By default the value is zero over the full long range with a 64-bit width, so it is
            // written raw.
            _m_iVal = 0;
            _m_iMin = MIN_VALUE;
            _m_iMax = MAX_VALUE;
            _SetBitLen(64);
        }

        public GScLongLong(long iVal)
        {
            _m_iVal = iVal;
            _m_iMin = MIN_VALUE;
            _m_iMax = MAX_VALUE;
            _SetBitLen(64);
        }

        /// <summary>
        /// Copies the value and, when bCopyRange is set, also the range; SetRange(..., true) then
        /// clamps the copied value into that range.
        /// </summary>
        public GScLongLong(GScLongLong rhs
            , bool bCopyRange)
        {
            _m_iVal = rhs.Value();
            _m_iMin = MIN_VALUE;
            _m_iMax = MAX_VALUE;
            if (bCopyRange)
                SetRange(rhs.MinValue(), rhs.MaxValue(), true);
            // This runs last, so the width is 64 even after SetRange computed a narrower one. A
            // copied range does not shrink the copy's wire form.
            _SetBitLen(64);
        }

        ~GScLongLong()
        { 
        }

        /// <summary>
        /// class type , type id
        /// </summary>
        public override int ClassType()
        {
            return (int)GScClsType.scSCHER_CLS_TP_BASE_LONGLONG;
        }

        public long value
        {
            get { return this.Value(); }    // Return the value.
            set { this.Assign(value); }     // Set the value.
        }

        public long Value()
        {
            return _m_iVal;
        }

        public void Assign(long i)
        {
            _SetValue(i);
        }

        /// <summary>
        /// A min greater than max is logged but still stored. With bAdjustCurValue the value is
        /// clamped through Assign, which only takes effect on a modifiable element; for example,
        /// value 150 with range [0, 100] becomes Assign(100). Without the flag, an out-of-range
        /// value is kept and only logged.
        /// </summary>
        public void SetRange(long iMin, long iMax, bool bAdjustCurValue)
        {
            if (iMin > iMax)
            {
                GUtDebug.Print("GScInteger::SetRange() error !", "iMin > iMax !");
            }
            _m_iMin = iMin;
            _m_iMax = iMax;
            if (bAdjustCurValue)
            {
                if (_m_iVal > iMax)
                    this.Assign(iMax);
                else if (_m_iVal < iMin)
                    this.Assign(iMin);

                KeepValueInRange(true);
            }
            else
            {
                if (_m_iVal > iMax
                    || _m_iVal < iMin)
                    GUtDebug.Print("GScInteger::SetRange() error !", string.Format("_m_iVal out of range! (iMin:{0}, iMax:{1})", iMin, iMax));
            }

            _CalculateBitLen();
        }

        public long MinValue()
        {
            return _m_iMin;
        }

        public long MaxValue()
        {
            return _m_iMax;
        }

        public override void ToValue(ValueType theValue)
        {
            theValue.Assign(this.Value());
        }

        /// <summary>
        /// With bEmptyFlag, a single bool precedes the value, and a zero value writes only that
        /// flag.
        /// </summary>
        public override bool SerializeTo(GUtMemoryStream pStream
            , bool bEmptyFlag)
        {
            if (bEmptyFlag)
            {
                bool bEmptyFlagW = _m_iVal == 0;
                pStream.Write(bEmptyFlagW);
                if (bEmptyFlagW)
                    return true;
            }

            // At full width the raw value is written; otherwise the offset from min is written.
            // For example, with range [10, 110], value 60 goes out as 50 in the narrowed width.
            if (_GetBitLen() == 64)
            {
                return pStream.Write(_m_iVal, (int)_GetBitLen());
            }
            else
            {
                long iVal = _m_iVal - _m_iMin;
                return pStream.Write(iVal, (int)_GetBitLen());
            }
        }

        /// <summary>
        /// Values are stored through __SetValue directly, skipping the _IsModifiable check. bIgnore
        /// consumes the bits without storing them, but an empty flag sets zero even when bIgnore is
        /// set.
        /// </summary>
        public override bool SerializeFrom(GUtMemoryStream pStream,
            bool bIgnore, bool bEmptyFlag)
        {
            if (bEmptyFlag && _ReadIsEmpty(pStream))
            {
                __SetValue(0, true);
                return true;
            }
            bool bRslt = false;

            if (_GetBitLen() == 64)
            {
                long iVal = 0L;
                bRslt = pStream.Read(ref iVal, (int)_GetBitLen());
                if (bRslt && !bIgnore) __SetValue(iVal, true);
            }
            else
            {
                long iVal = 0;
                bRslt = pStream.Read(ref iVal, (int)_GetBitLen());
                if (bRslt && !bIgnore) __SetValue(_m_iMin + iVal, true);
            }

            return bRslt;
        }

        /// <summary>
        /// An element of a different class type copies nothing yet still returns true; only null
        /// returns false.
        /// </summary>
        public override bool SyncFrom(GScElement pElement)
        {
            if (pElement == null)
                return false;

            if (this.ClassType() == pElement.ClassType())
            {
                this.Assign(((GScLongLong)pElement).Value());
            }
            return true;
        }

        public override bool SerializeFormat(GUtMemoryStream pStream, bool bWrite)
        {
            if (bWrite)
                return this.SerializeFormatTo(pStream);
            return this.SerializeFormatFrom(pStream);
        }

        /// <summary>
        /// Writes the base format, then min and max as 64-bit fields. On any failure the stream
        /// seeks back to the saved starting bit position.
        /// </summary>
        bool SerializeFormatTo(GUtMemoryStream pStream)
        {
            int nOldPos = (int)pStream.GetPosBit();

            if (_SerializeFormatTo(pStream)
                && pStream.Write(_m_iMin, 64)
                && pStream.Write(_m_iMax, 64)
                && pStream.GetLastError(false) == GUtStream.STREAM_OK)
                return true;

            pStream.Seek(nOldPos, true);
            return false;
        }

        /// <summary>
        /// Reads min and max straight into the fields, in the order SerializeFormatTo writes them;
        /// the current value and bit length are left as they are.
        /// </summary>
        bool SerializeFormatFrom(GUtMemoryStream pStream)
        {
            if (!_SerializeFormatFrom(pStream))
                return false;

            if (!pStream.Read(ref _m_iMin, 64)) return false;
            if (!pStream.Read(ref _m_iMax, 64)) return false;
            return true;
        }

        /// <summary>
        /// The width is the bit count of max minus min. Under C#'s default unchecked arithmetic,
        /// the full long range wraps to -1, which as ulong has all 64 bits set.
        /// </summary>
        void _CalculateBitLen()
        {
            long iRange = _m_iMax - _m_iMin;
            int iBitLen = (int)GUtStream.CountBitLen64((ulong)iRange);
            _SetBitLen(iBitLen);
            return;
        }

        internal void _SetValue(long iVal)
        {
            if (!_IsModifiable()) return;

            __SetValue(iVal, true);
        }

        /// <summary>
        /// The change check comes before clamping. With max 100 and value 100, assigning 150 clamps
        /// back to 100 yet still marks the element changed and calls Update.
        /// </summary>
        internal void __SetValue(long iVal, bool bCheckSendChangeNow)
        {
            if (_m_iVal != iVal)
            {
                _m_bChanged = true;

                _m_iVal = iVal;
                if (_IsKeepValueInRange())
                {
                    if (_m_iVal > _m_iMax) _m_iVal = _m_iMax;
                    else if (_m_iVal < _m_iMin) _m_iVal = _m_iMin;
                }
                else
                {
                    if (iVal > _m_iMax || iVal < _m_iMin)
                        GUtDebug.Print("GScInteger::__SetValue() error !", string.Format("iVal out of range! (iMin:{0}, iMax:{1}, elementID:{2})", _m_iMin, _m_iMax, this.ElementID()));
                }

                this.Update(bCheckSendChangeNow);
            }
        }

        /// <summary>
        /// Each operator copies the left operand's value and range, applies the int operand widened
        /// to long, and stores the result through Assign; dividing by zero throws
        /// DivideByZeroException.
        /// </summary>
        public static GScLongLong operator + (GScLongLong lhs, int iVal)
        {
            GScLongLong gsCounter = new GScLongLong(lhs, true);
            gsCounter.Assign(gsCounter.Value() + iVal);
            return gsCounter;
        }

        public static GScLongLong operator -(GScLongLong lhs, int iVal)
        {
            GScLongLong gsCounter = new GScLongLong(lhs, true);
            gsCounter.Assign(gsCounter.Value() - iVal);
            return gsCounter;
        }

        public static GScLongLong operator * (GScLongLong lhs, int iVal)
        {
            GScLongLong gsCounter = new GScLongLong(lhs, true);
            gsCounter.Assign(gsCounter.Value() * iVal);
            return gsCounter;
        }

        public static GScLongLong operator / (GScLongLong lhs, int iVal)
        {
            GScLongLong gsCounter = new GScLongLong(lhs, true);
            gsCounter.Assign(gsCounter.Value() / iVal);
            return gsCounter;
        }
    };
}
