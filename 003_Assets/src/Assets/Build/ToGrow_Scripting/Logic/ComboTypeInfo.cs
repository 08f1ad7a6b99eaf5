using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A row of the Round_Set table: a combo type id and the combo type of each round
    /// </summary>
    public sealed class ComboTypeInfo
    {
        public int id;
        public List<int> roundType;
    }
}
