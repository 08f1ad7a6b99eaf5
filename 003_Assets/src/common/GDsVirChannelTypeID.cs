/*
 * Pairs a virtual channel type with a channel ID, reusing the pair base the same way the stub ID
 * types do.
 */
using System;

namespace GLib {
	//vir channel type. 서버 내부에 단 2개의 virtual connection만 맺어주므로 type만으로 구분이 가능.
    [System.Serializable]
	public class GDsVirChannelTypeID : GUtPair<int, int>
	{
		public GDsVirChannelTypeID()
		{ }
		
		public GDsVirChannelTypeID(GDsVirChannelTypeID rhs)
			: base( rhs )
		{ }
		
		public GDsVirChannelTypeID(int iConnType, int iID)
			: base(iConnType, iID)
		{ }
		/////////////////////////////////////////////////////////////////////////////////////
		// operation

		public int GetChannelType()
		{
			return first;
		}
		public int GetID()
		{
			return second;
		}

		public void SetChannelType(int i)
		{
			first = i;
		}
		public void SetID(int i)
		{
			second = i;
		}
			
		/// <summary>
		/// Assigned when either value is nonzero, so only (0, 0) counts as unassigned.
		/// </summary>
		public bool IsAssigned()
		{
			if (first != 0)
			{
				return true;
			}

			if (second != 0)
			{
				return true;
			}
			return false;
		}
	}
}
