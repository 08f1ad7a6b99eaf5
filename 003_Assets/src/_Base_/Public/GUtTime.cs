/*
 * Converts between DateTime and Unix seconds counted from a UTC 1970 base, and reads the clock as
 * tick counts.
 */
using System;

namespace GLib
{
	public static class GUtTime
	{
		//[基准时间]
		static DateTime	BASE_TIME = new DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);

		/// <summary>
		///	C:获取当前本地时间的毫秒数(DateTime.Ticks/10000)
		/// </summary>
		public static long GetTimeTickCount()
		{
			// Ticks count 100 ns units from year 1 in local time, so this gives milliseconds on
			// that scale, not since 1970.
			return System.DateTime.Now.Ticks/10000;
		}

		/// <summary>
		///	C:以秒为单位的时间戳
		/// </summary>
		public static long GetTimeStamp()
		{
			return System.DateTime.Now.Ticks/10000000;
		}

		/// <summary>
		///	C:C标准时间转换为本地时间
		/// </summary>
		public static bool CTimeToLocalTime(long ctime, ref DateTime locatime)
		{
			// Zero or negative input returns false and leaves locatime unchanged.
			if(ctime>0)
			{
				locatime= BASE_TIME.AddSeconds(ctime).ToLocalTime();
				return true;
			}
			return false;
		}
		/// <summary>
		/// C:DateTime -- UnixTime
		/// </summary>
		public static long DataTimeToUnixTime(System.DateTime dt)
		{
			dt=dt.ToUniversalTime();
			long lts =(long)(dt-BASE_TIME).TotalSeconds;
			return lts;
		}
		/// <summary>
		/// C:UnixTime -- DateTime 
		/// </summary>
		public static DateTime UnixTimeToDateTime(long t)
		{
			DateTime dt = BASE_TIME.AddSeconds(t).ToLocalTime();
			return dt;
		}
	}

} // namespace GLib
