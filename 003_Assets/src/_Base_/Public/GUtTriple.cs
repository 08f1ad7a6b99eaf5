/*
 * Defines a three-field tuple ordered lexicographically by first, second, then third, each with
 * the default comparer of its type. Equals checks the fields with the default equality comparers.
 * == and the relational operators go through CompareTo instead, so the two agree only where those
 * comparers agree for the field types.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace GLib
{
	[StructLayout(LayoutKind.Sequential,Pack=1)]
	class  GUtTriple<T1,T2,T3>  : System.IComparable<GUtTriple<T1,T2,T3>>
	{
		public T1 first;
		public T2 second;
		public T3 third;

		public GUtTriple()
		{
		}

		public GUtTriple(T1 t1, T2 t2, T3 t3)
		{
			first = t1;
			second = t2;
			third = t3;
		}

		public GUtTriple(GUtTriple<T1, T2, T3> rhs)
		{
			first = rhs.first;
			second = rhs.second;
			third = rhs.third;
		}

		public int CompareTo(GUtTriple<T1,T2,T3> rhs)
		{
			int ret;
			ret = System.Collections.Generic.Comparer<T1>.Default.Compare(first,rhs.first);
			if( ret != 0 ) return ret;

			ret = System.Collections.Generic.Comparer<T2>.Default.Compare(second,rhs.second);
			if( ret != 0 ) return ret;

			ret = System.Collections.Generic.Comparer<T3>.Default.Compare(third,rhs.third);
			return ret;
		}
	
		public override bool Equals(Object obj)
		{
			GUtTriple<T1,T2,T3> rhs = obj as GUtTriple<T1,T2,T3>;
			if( ReferenceEquals(rhs, null) ) return (false);
			return EqualityComparer<T1>.Default.Equals(first, rhs.first)
				&& EqualityComparer<T2>.Default.Equals(second, rhs.second)
				&& EqualityComparer<T3>.Default.Equals(third, rhs.third);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Each step multiplies by 31 before adding, so field order changes the hash;
				// unchecked lets the value wrap.
				int h = EqualityComparer<T1>.Default.GetHashCode(first);
				h = h * 31 + EqualityComparer<T2>.Default.GetHashCode(second);
				h = h * 31 + EqualityComparer<T3>.Default.GetHashCode(third);
				return h;
			}
		}

		public static bool operator ==(GUtTriple<T1,T2,T3> lhs, GUtTriple<T1,T2,T3> rhs)
		{
			// Operands that are the same reference, including two nulls, are equal before any
			// field is compared.
			if( ReferenceEquals(lhs, rhs) ) return true;
			if( ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null) ) return false;
			return (lhs.CompareTo(rhs)==0);
		}

		public static bool operator !=(GUtTriple<T1,T2,T3> lhs, GUtTriple<T1,T2,T3> rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// A null lhs throws here and in the other relational operators, which are built from &lt;
		/// and &gt; over CompareTo.
		/// </summary>
		public static bool operator <(GUtTriple<T1,T2,T3> lhs, GUtTriple<T1,T2,T3> rhs)
		{
			return lhs.CompareTo(rhs)<0; 
		}

		public static bool operator <=(GUtTriple<T1,T2,T3> lhs, GUtTriple<T1,T2,T3> rhs)
		{
			// Defined as not greater, so it stays consistent with > for every pair.
			return !(lhs > rhs);
		}

		public static bool operator >(GUtTriple<T1,T2,T3> lhs, GUtTriple<T1,T2,T3> rhs)
		{
			return (lhs.CompareTo(rhs)>0);
		}

		public static bool operator >=(GUtTriple<T1,T2,T3> lhs, GUtTriple<T1,T2,T3> rhs)
		{
			return !(lhs<rhs);
		}
	}
}
