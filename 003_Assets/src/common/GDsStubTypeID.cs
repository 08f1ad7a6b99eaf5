/*
 * Holds two integer pairs that identify a destination in the virtual network: a stub given as type
 * plus ID, and a stub inner ID given as type plus inner ID. Both reuse the pair base, whose first
 * and second fields carry the two numbers. Each offers a shared comparer that forwards to the
 * pair's CompareTo, so these types can serve as keys in sorted collections.
 */
using System;
using System.Collections.Generic;

namespace GLib {

	//virtual network（처럼 보이게 하기위한 가상 네트워크임, 실제 네트워크는 tcp/ip임.)를 구분하기위한 type id 구조체
	[System.Serializable]
	public class GDsStubTypeID : GUtPair<int, int>
	{
		public GDsStubTypeID()
		{ }
		
		public GDsStubTypeID(GDsStubTypeID rhs)
			: base( rhs )
		{ }
		
		public GDsStubTypeID(int iType, int iID)
			: base(iType, iID)
		{ }

		/// <summary>
		/// Adapter that lets the pair's own CompareTo be passed where an IComparer is required.
		/// </summary>
		public class GDsStubTypeIDCompare : IComparer<GDsStubTypeID>
		{
			public GDsStubTypeIDCompare()
			{}
			public int Compare( GDsStubTypeID lhs, GDsStubTypeID rhs )
			{
				return lhs.CompareTo( rhs );
			}
		}

		/// <summary>
		/// One shared instance; the comparer has no state, so GetComparer can hand out the same
		/// object every time.
		/// </summary>
		private static GDsStubTypeIDCompare _Compare = new GDsStubTypeIDCompare();


		public static IComparer<GDsStubTypeID> GetComparer
		{
			get
			{
				return _Compare;
			}
		}
		//////////////////////////////////////////////////////////////////////////////////////////////////////
		// operation
		public int GetStubType()
		{
			return first;
		}	
		public int GetStubID()
		{
			return second;
		}

		public void SetStubType(int i)
		{
			first = i;
		}
		public void SetStubID(int i)
		{
			second = i;
		}
			
		/// <summary>
		/// Counts as assigned when either number is nonzero; only the pair (0, 0) reads as
		/// unassigned, so type 0 with ID 5 is still assigned.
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

	//type구분 or inner id를 같이 가져야 하므로
	//이것 또한 pair구조체로 만든다.
	[System.Serializable]
	public class GDsStubInnerID : GUtPair<int, int>
	{
		public GDsStubInnerID()
		{ }
		
		public GDsStubInnerID(GDsStubInnerID rhs)
			: base( rhs )
		{ }
		
		public GDsStubInnerID(int itype, int iid)
			: base(itype, iid)
		{ }

		public class GDsStubInnerIDCompare : IComparer<GDsStubInnerID>
		{
			public GDsStubInnerIDCompare()
			{}
			public int Compare( GDsStubInnerID lhs, GDsStubInnerID rhs )
			{
				return lhs.CompareTo( rhs );
			}
		}

		private static GDsStubInnerIDCompare _Compare = new GDsStubInnerIDCompare();


		public static IComparer<GDsStubInnerID> GetComparer
		{
			get
			{
				return _Compare;
			}
		}
		//////////////////////////////////////////////////////////////////////////////////////////////////////

		//operation
		public int GetStubType()
		{
			return first;
		}
		public int GetInnerID()
		{
			return second;
		}

		public void SetStubType(int i)
		{
			first = i;
		}
		public void SetInnerID(int i)
		{
			second = i;
		}
		/// <summary>
		/// Sets both halves in one call; ClearDestStub uses it with (0, 0).
		/// </summary>
		public void SetTypeID(int i, int j)
		{
			first = i;
			second = j;
		}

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

		/// <summary>
		/// Joins the two numbers with a dot; for example, type 3 and inner ID 12 give "3.12".
		/// </summary>
		public string Dump()
		{
			string msg = string.Empty;
			msg += first ;
			msg += "." ;
			msg += second ;
			return msg;
		}
	}
}
