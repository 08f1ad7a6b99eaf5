/*
 * Keeps a sliding window of one-second buckets for a running total. UpdateTime closes the current
 * bucket after each second and keeps at most five buckets. UpdateValue adds to the newest bucket.
 * Value returns the window's sum divided by the seconds the window spans.
 */
using System.Collections.Generic;

namespace GLib.Network {

    internal class GDsLoadCounter
    {
        private List<int> m_CountData;

        private float m_fTimePass;

        internal GDsLoadCounter()
        {
            m_CountData = new List<int>();
            m_CountData.Add(0);
        }

        /// <summary>
        /// Each call opens at most one new bucket. If one call passes 2.5 seconds, the leftover 1.5
        /// stays above 1, so the next call opens another bucket.
        /// </summary>
        internal void UpdateTime(float fTimePass)
        {
            m_fTimePass += fTimePass;
            if (m_fTimePass > 1f)
            {
                m_CountData.Add(0);
                m_fTimePass -= 1f;
                // The window is capped at five buckets, so at most about four and a fraction
                // seconds of data are averaged.
                while (m_CountData.Count > 5)
                {
                    m_CountData.RemoveAt(0);
                }
            }
        }

        internal void UpdateValue(int val)
        {
            m_CountData[m_CountData.Count - 1] += val;
        }

        /// <summary>
        /// The divisor is the number of closed buckets plus the fraction of the current second. For
        /// example, after 300 bytes, then 0.6 s and 0.6 s: the buckets are [300, 0] and 0.2 s have
        /// passed, so 300 / 1.2 = 250. Before any time has passed the divisor is zero, and float
        /// division gives NaN or infinity.
        /// </summary>
        internal float Value()
        {
            float num = m_fTimePass + (m_CountData.Count - 1);
            int num2 = 0;
            for (int i = 0; i < m_CountData.Count; i++)
            {
                num2 += m_CountData[i];
            }
            return (float)num2 / num;
        }
    }
}
