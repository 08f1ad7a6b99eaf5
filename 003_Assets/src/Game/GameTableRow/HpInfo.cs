/*
 * Holds health-bar layout for one equipment ID: an anchor position, bar width and height, and an
 * offset, all read from a nine-column row.
 */
using System.Globalization;
using UnityEngine;

namespace Game
{
    public sealed class HpInfo : GameTableRow
    {
        public string Equip_ID;
        public Vector3 anocherPos;
        public float hpbarWidth;
        public float hpbarHeight;
        public Vector3 offset;

        public void Serialize(string[] row)
        {
            // Column 0 is the ID as raw text. Columns 1-3 are anchor x, y, z, column 4 is width, 5
            // is height, and 6-8 are offset x, y, z.
            int i = -1;
            this.Equip_ID = row[++i];
            // Parsing with the invariant culture reads "1.5" the same on any device locale.
            // float.Parse throws on an empty or malformed cell, and a row shorter than nine cells
            // throws as well.
            this.anocherPos.x = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.anocherPos.y = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.anocherPos.z = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.hpbarWidth = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.hpbarHeight = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.offset.x = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.offset.y = float.Parse(row[++i], CultureInfo.InvariantCulture);
            this.offset.z = float.Parse(row[++i], CultureInfo.InvariantCulture);

            return;
        }
    }
}
