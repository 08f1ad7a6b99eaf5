/*
 * Adds type and ID accessors over GUtPair's first and second fields; comparison, equality and
 * hashing are inherited unchanged.
 */
using System.Runtime.InteropServices;

namespace GLib
{
	/// <summary>
	/// 单位对象ID单元
	/// </summary>
	[StructLayout(LayoutKind.Sequential,Pack=1)]
	class GUtTypeID<T,I> :GUtPair<T,I>
	{
		public GUtTypeID() 
		{
		}

		public T GetPairType()
		{
			return first;
		}

		public I GetPairID()
		{
			return second;
		}

		public void SetPairType(T t)
		{
			first=t;
		}

		public void SetPairID(I i)
		{
			second=i;
		}
	}

} /* namespace GLib*/
