/*
 * Measures elapsed seconds against a stored tick base, using DateTime.Now ticks at 10,000,000
 * ticks per second. OnTime reports whether the interval has passed. It never fires when the timer
 * is disabled or the interval is negative, and always fires when the interval is zero.
 * Reset(false) restarts timing from now. Reset(true) moves the base forward by exactly one
 * interval, so a periodic timer does not drift.
 */
using System;
using System.Threading;

namespace GLib
{
  public class GUtTimer
  {
    // 计时基点，刚开始的时候为启动时间，  上次和此次调用Seconds()函数之间时间间隔为多少秒
    private long      m_liLastTick;
    // 每秒的tick频率
    private long      m_liFrequency;

    private float m_fInterval;
    private bool  m_bEnable;
    
    // 设置进程ID
    private ushort m_iProcessID;

    /// <summary>
    /// 设置下一帧开始的时间点，警告：相当于复位了定时器
    /// </summary>
    public GUtTimer( )
    {
      m_fInterval= -1;
      m_bEnable=true;
			m_liFrequency=10000000;
      Reset(false );
    }

    public GUtTimer( float f )
    {
      m_fInterval= f;
      m_bEnable=true;
			m_liFrequency=10000000;
      Reset(false);
    }

		/// <summary>
    /// [使用拷贝构造函数将对象复位-意味着对象又会重新计时]
		/// </summary>
		public GUtTimer( GUtTimer rhs)
    {
      // Only the settings are copied; the new timer starts timing from now.
      m_fInterval= rhs.m_fInterval;
      m_bEnable=rhs.m_bEnable;
			m_liFrequency=10000000;
      Reset(false);
    }
		
		/// <summary>
		/// [判断时间是否开启]
		/// </summary>
    public bool Enable()
    {
      return m_bEnable;
    }

    public void Enable(bool b)
    {
      m_bEnable =b;
    }

    public bool OnTime()
    {
			if(!m_bEnable)
			{
				return false;
			}

			if(m_fInterval<0)
			{
				return false;
			}

			if(m_fInterval==0)
			{
				return true;
			}

			if (Seconds() <m_fInterval)
			{
				return false;
			}
      return true;
    }


    /// <summary>
    /// 计时开始，相当于重置(Reset)计时器
    /// </summary>
    public void Reset(bool beCorrecting)
    {
      if (beCorrecting)
      {
				// Example: a 0.5 s interval adds 5,000,000 ticks, so time that overshoots one
				// period carries over into the next.
				m_liLastTick=m_liLastTick+(long)(m_fInterval*m_liFrequency) ;
      }
      else
      {
				m_liLastTick=System.DateTime.Now.Ticks;
      }
    }
    
    /// <summary>
    /// 计时 上次和此次调用Seconds()函数之间时间间隔为多少秒
    /// </summary>
    public float Seconds()
    {
			float _tm=0;

			long timeNow=System.DateTime.Now.Ticks;
			_tm=(float)(timeNow-m_liLastTick)/(float)m_liFrequency;

      return _tm ;
    }
    /// <summary>
    /// 返回时间在interval上面的百分比
    /// </summary>
    public float Percent()
    {
      // A zero or negative interval returns 0 instead of dividing.
      return (m_fInterval > 0 )? Seconds() /m_fInterval : 0;
    }


		/// <summary>
		/// 设置时间间隔(以Seconds单位)
		/// </summary>
		public void Interval(float fInv)
    {
      m_fInterval =fInv;
    }

    public float Interval()
    {
      return m_fInterval;
    }

    public static void Sleep(float fSeconds)
    {
      // Truncates to whole milliseconds; 0.0015 s sleeps 1 ms.
      Thread.Sleep((int)(fSeconds*1000));
    }
  }
}//namespace GLib
