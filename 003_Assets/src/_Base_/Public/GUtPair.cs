/*
 * Defines a serializable two-field tuple ordered first by first and then by second, each compared
 * with the default comparer of its type. Equals, == and != all reduce to CompareTo returning 0.
 * GetHashCode combines the default equality hashes of both fields. One shared comparer object per
 * closed generic type exposes the same ordering to APIs that take an IComparer.
 */
using System;
using System.Collections.Generic;

namespace GLib
{
	/// <summary>
	/// 可比较的二元组
	/// </summary>
	[System.Serializable]
	public class GUtPair<T,I> : System.IComparable<GUtPair<T,I>>
	{
		public T first;
		public I second;

		public GUtPair()
		{
			first = default(T);
			second = default(I);
		}

		/// <summary>
		/// Copies both fields; a null rhs throws NullReferenceException.
		/// </summary>
		public GUtPair(GUtPair<T,I> rhs)
		{
			first = rhs.first;
			second = rhs.second;
		}

		public GUtPair(T f, I s)
		{
			first = f;
			second = s;
		}

		//[默认比较器]
		private static GDsPairIDCompare _Compare = new GDsPairIDCompare();

		public static IComparer<GUtPair<T,I>> GetComparer
		{
			get { return _Compare; }
		}

		public int CompareTo(GUtPair<T,I> rhs)
		{
			int ret;
			// Example: (1,"b") against (1,"a") ties on first and returns the positive result of
			// comparing "b" with "a". A null rhs throws.
			ret = System.Collections.Generic.Comparer<T>.Default.Compare(first,rhs.first);
			if( ret != 0 ) return ret;

			ret = System.Collections.Generic.Comparer<I>.Default.Compare(second,rhs.second);
			return ret;
		}

		public int Compare(GUtPair<T,I> lhs, GUtPair<T,I> rhs)
		{
			return lhs.CompareTo(rhs);
		}

		public override bool Equals(Object o)
		{
			if (object.ReferenceEquals(this, o))
				return true;
			GUtPair<T,I> rhs = o as GUtPair<T,I>;
			if (object.ReferenceEquals(rhs, null))
				return false;
			return CompareTo(rhs)==0;
		}

		public override int GetHashCode()
		{
			int h1 = System.Collections.Generic.EqualityComparer<T>.Default.GetHashCode(first);
			int h2 = System.Collections.Generic.EqualityComparer<I>.Default.GetHashCode(second);
			// Multiplying by 31 before adding usually keeps (a,b) and (b,a) from colliding;
			// unchecked lets the product wrap instead of throwing in a checked context.
			return unchecked(h1 * 31 + h2);
		}

		public static bool operator ==(GUtPair<T,I> lhs, GUtPair<T,I> rhs)
		{
			bool bLhsNull = object.ReferenceEquals(lhs, null);
			bool bRhsNull = object.ReferenceEquals(rhs, null);
			if (bLhsNull && bRhsNull) return true;
			if (bLhsNull || bRhsNull) return false;
			return (lhs.CompareTo(rhs)==0);
		}

		public static bool operator !=(GUtPair<T,I> lhs, GUtPair<T,I> rhs)
		{
			bool bLhsNull = object.ReferenceEquals(lhs, null);
			bool bRhsNull = object.ReferenceEquals(rhs, null);
			if (bLhsNull && bRhsNull) return false;
			if (bLhsNull || bRhsNull) return true;
			return !(lhs.CompareTo(rhs)==0);
		}

		public class GDsPairIDCompare : IComparer<GUtPair<T,I>>
		{
			public GDsPairIDCompare()
			{
			}

			public int Compare(GUtPair<T,I> lhs, GUtPair<T,I> rhs)
			{
				return lhs.CompareTo(rhs);
			}
		}
	}
}
