/*
 * Runs one shared Stopwatch while active: Begin stores its current tick count under a name, and
 * the next End for that name adds the elapsed span to the name's total and counts one more call.
 */
using System.Collections.Generic;
using System.Diagnostics;

// 區段效能量測：Active(true) 後，Begin/End 之間的耗時依名稱累計（MDetected 開啟）
public static class MProfile {
    private static bool m_bActive = false;
    private static Stopwatch m_Watch = new Stopwatch();
    private static Dictionary<string, long> m_mapBeginTicks = new Dictionary<string, long>();
    private static Dictionary<string, long> m_mapTotalTicks = new Dictionary<string, long>();
    private static Dictionary<string, int> m_mapCounts = new Dictionary<string, int>();

    /// <summary>
    /// Stopping does not reset the watch, so after reactivation ticks keep counting from where they
    /// paused.
    /// </summary>
    public static void Active(bool bActive) {
        m_bActive = bActive;
        if (bActive) {
            m_Watch.Start();
        } else {
            m_Watch.Stop();
        }
    }

    public static void Begin(string sName) {
        if (!m_bActive) {
            return;
        }
        // A second Begin before End overwrites the start, so only the latest one counts.
        m_mapBeginTicks[sName] = m_Watch.ElapsedTicks;
    }

    public static void End(string sName) {
        if (!m_bActive) {
            return;
        }
        long lBegin;
        // An End without a pending Begin is ignored, and so is a repeated End, since Remove below
        // clears the start.
        if (!m_mapBeginTicks.TryGetValue(sName, out lBegin)) {
            return;
        }
        m_mapBeginTicks.Remove(sName);

        long lTotal;
        // A new name reads 0, so Begin at 100 ticks and End at 250 stores 150.
        m_mapTotalTicks.TryGetValue(sName, out lTotal);
        m_mapTotalTicks[sName] = lTotal + (m_Watch.ElapsedTicks - lBegin);

        int iCount;
        m_mapCounts.TryGetValue(sName, out iCount);
        m_mapCounts[sName] = iCount + 1;
    }
}
