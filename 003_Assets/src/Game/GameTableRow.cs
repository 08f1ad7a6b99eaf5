/*
 * Converts one cell of a string row to int, uint or float, returning the caller's default and
 * logging an error when the text does not parse. The log names the runtime type, the row's first
 * cell, the column index and the bad text.
 */
using System;
using System.Globalization;

namespace Game
{
    public class GameTableRow
    {
        public int ToInt32(string[] row, int i, int defaultVal)
        {
            int val = defaultVal;
            if (!int.TryParse(row[i], out val))
            {
                // A failed TryParse sets val to zero, so the default must be restored here.
                val = defaultVal;
                GLib.GUtDebug.Print(string.Format("{0} 解析整數錯誤, 第一欄資料 = {1}, 當前欄位編號 = {2}, 當前資料 = {3}", this.GetType().Name, row[0], i, row[i]), GLib.DebugLevel.Error);
            }
            return val;
        }

        public UInt32 ToUInt32(string[] row, int i, uint defaultVal)
        {
            UInt32 val = defaultVal;
            // Negative text such as "-1" fails here and yields the default.
            if (!UInt32.TryParse(row[i], out val))
            {
                val = defaultVal;
                GLib.GUtDebug.Print(string.Format("{0} 解析正整數錯誤, 第一欄資料 = {1}, 當前欄位編號 = {2}, 當前資料 = {3}", this.GetType().Name, row[0], i, row[i]), GLib.DebugLevel.Error);
            }
            return val;
        }

        public float ToFloat(string[] row, int i, float defaultVal)
        {
            float val = defaultVal;
            // Invariant culture means "1,234.5" reads as 1234.5 under any locale.
            if (!float.TryParse(row[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
            {
                val = defaultVal;
                GLib.GUtDebug.Print(string.Format("{0} 解析浮點數錯誤, 第一欄資料 = {1}, 當前欄位編號 = {2}, 當前資料 = {3}", this.GetType().Name, row[0], i, row[i]), GLib.DebugLevel.Error);
            }
            return val;
        }
    }
}
