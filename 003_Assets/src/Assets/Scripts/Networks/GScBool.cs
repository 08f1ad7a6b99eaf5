/*
 * Wraps one bool as a sync element of class type 6 with a fixed bit length of 8. Local writes go
 * through Assign or the value property into _SetValue, which drops the write unless the element is
 * modifiable. Values read from a stream go through SerializeFrom straight to __SetValue, skipping
 * that check. Either path calls Update only when the stored value actually changes.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using System;

namespace GLib.Network
{
	public class GScBool : GScElement
	{
#region BASE_CLASS
		public GScBool()										{ _m_bVal = false;	_m_bLastVal = false;_SetBitLen(8);}
		public GScBool(bool bVal)								{ _m_bVal = bVal;	_m_bLastVal = false;_SetBitLen(8);}
		private GScBool(GScBool rhs)							{ _m_bVal = rhs._m_bVal;	_m_bLastVal= rhs._m_bLastVal;_SetBitLen(8);}
		~GScBool() {}

		public override	int ClassType() {return 6;}
#endregion

		public bool			value			{get{ return Value();		}	set{Assign(value);		}}

		public bool			LastValue()		{return _m_bLastVal;}
		public bool			Value()			{return _m_bVal;}
		public void			Assign(bool bVal)	{_SetValue(bVal);}


		public void			Assign(GScBool rhs)	{_SetValue(rhs._m_bVal);}

		public bool			IsEuqal(bool bVal)	{return _m_bVal==bVal ? true : false;}
		
		public override void ToValue(GScElement.ValueType theValue) { theValue.Assign(Value());}
		
		public override bool SerializeTo(GUtMemoryStream pStream, bool bEmptyFlag)
		{
			bool ret = pStream.Write(this._m_bVal);
			return ret;
		}
		
		public override bool SerializeFrom(GUtMemoryStream pStream, bool bIgnore, bool bEmptyFlag)
		{
			bool bValue = false;
			bool success = pStream.Read(ref bValue);
			
			if(success && !bIgnore)
			{
				// Uses the forcing setter so incoming values apply even when _IsModifiable would
				// refuse a local write; with bIgnore the bool is still read, so the stream
				// position advances past it.
				__SetValue(bValue, true);
			}
			
			return success;
		}
		
		public override bool SyncFrom(GScElement pElement)
		{
			if(pElement == null)
			{
				return false;
			}
			
			// Matching class types (6 for this class) is what makes the cast below valid; any
			// other element type is refused with false.
			if(ClassType() == pElement.ClassType()) {
				Assign((GScBool)pElement);
				return true;
			} else {
				return false;
			}
		}
		
		public override bool SerializeFormat(GUtMemoryStream pStream, bool bWrite)
		{
			if(bWrite) {
				return SerializeFormatTo(pStream);
			} else {
				return SerializeFormatFrom(pStream);
			}
		}
		
		public bool SerializeFormatTo(GUtMemoryStream pStream)
		{
			int iStreamPos = (int)pStream.GetPosBit();
			if(!_SerializeFormatTo(pStream)) {
				return false;
			}
			
			// If the stream recorded an error, seek back to the bit position saved before writing
			// so a partly written format leaves nothing behind.
			if(pStream.GetLastError(false) != 0)
			{
				pStream.Seek(iStreamPos, true);
				return false;
			}

			return true;
		}

		public bool SerializeFormatFrom(GUtMemoryStream pStream)
		{
			if(!_SerializeFormatFrom(pStream)) {
				return false;
			}

			return true;
		}
		
		
		private void		_CalculateBitLen()
		{
			_SetBitLen(8);
		}
		
		
		internal void		_SetValue(bool bVal)			{if(!_IsModifiable()) {return;}	__SetValue(bVal, true);}
		//----------------------------------------------------------------------
		// force to set value
		internal void		__SetValue(bool bVal, bool bCheckSendChangeNow)
		{
			// LastValue is copied before the comparison, so assigning the same value twice leaves
			// LastValue equal to Value; e.g. true then true gives LastValue true.
			_m_bLastVal = _m_bVal;

			if(_m_bVal != bVal)
			{
				_m_bVal = bVal;
				Update(bCheckSendChangeNow);
			}
		}

	

#region MEMBER_ATTRIBUTES

		private bool _m_bVal;
		private bool _m_bLastVal;


#endregion
	}
}
