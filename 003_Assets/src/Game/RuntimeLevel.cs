/*
 * Pairs a level's or level group's static info with a runtime status. Each starts with no info and
 * the Disabled status, and a group starts with an empty level list.
 */
using System.Collections.Generic;

namespace Game
{
    public class RuntimeLevel
    {
        public RuntimeLevel()
        {
            m_Info = null;
            m_Status = eLevelStatus.Disabled;
        }
        public LevelInfo m_Info;
        public eLevelStatus m_Status;
    }

    public class RuntimeLevelGroup
    {
        public RuntimeLevelGroup()
        {
            m_GroupInfo = null;
            m_LevelList = new List<RuntimeLevel>();
            m_Status = eLevelStatus.Disabled;
        }
        public LevelGroupInfo m_GroupInfo;
        public List<RuntimeLevel> m_LevelList;
        public eLevelStatus m_Status;
    }
}
