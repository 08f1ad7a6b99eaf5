/*
 * Keeps a dictionary of activities keyed by integer and builds views from it and from the shared
 * StaticData level tables. GetLevelGroupActivities and GetBonusActivities filter activities by
 * type. GetAvaliableLevel and GetRuntimeLevelGroup walk StaticData.Instance.LevelGroupInfos and
 * use the player's EnterLevelGroupCheck and EnterLevelCheck to choose which groups and levels to
 * include. GetRuntimeLevelGroup also calls GetLevelGroupActivities to add activity groups, and
 * returns its three lists in the fixed order main, bonus, activity.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public sealed class ActivityData
    {
        public ActivityData()
        {
            // Starts with an empty dictionary so the query methods can iterate before any data is
            // assigned. The setter replaces the dictionary wholesale with whatever is passed.
            m_Activities = new Dictionary<Int32, ActivityInfo>();
        }

        public Dictionary<Int32, ActivityInfo> Activities
        {
            get
            {
                return m_Activities;
            }
            set
            {
                m_Activities = value;
            }
        }

        /// <summary>
        /// Collects LevelGroup activities that have at least one parameter, because
        /// GetRuntimeLevelGroup looks up m_Parameters[0] as a level group. Returns an empty list,
        /// not null, when none match.
        /// </summary>
        public List<ActivityInfo> GetLevelGroupActivities()
        {
            List<ActivityInfo> lst = new List<ActivityInfo>();

            foreach (ActivityInfo info in Activities.Values)
            {
                if (info.m_Type == eActivityType.LevelGroup && info.m_Parameters.Count > 0)
                {
                    lst.Add(info);
                }
            }

            return lst;
        }

        /// <summary>
        /// Maps the first parameter of each StaminaCost, GeneralDrop, MaterialDrop or
        /// SilverChestDrop activity to that activity. When two activities share a first parameter,
        /// the one met first in enumeration is kept and later ones are skipped, so Add never sees a
        /// duplicate key. Activities with no parameters are left out.
        /// </summary>
        public Dictionary<int, ActivityInfo> GetBonusActivities()
        {
            Dictionary<Int32, ActivityInfo> dic = new Dictionary<int, ActivityInfo>();

            foreach (ActivityInfo info in m_Activities.Values)
            {
                if (info.m_Type == eActivityType.StaminaCost ||
                    info.m_Type == eActivityType.GeneralDrop ||
                    info.m_Type == eActivityType.MaterialDrop ||
                    info.m_Type == eActivityType.SilverChestDrop)
                {
                    if (info.m_Parameters.Count > 0 && !dic.ContainsKey(info.m_Parameters[0]))
                    {
                        dic.Add(info.m_Parameters[0], info);
                    }
                }
            }

            return dic;
        }

        /// <summary>
        /// For each level group the player may enter, lists the levels in it that the player may
        /// also enter. Groups with no enterable level are omitted, and a null player yields an
        /// empty map. Keys are ordered by the default comparer of LevelGroupInfo.
        /// </summary>
        public SortedDictionary<LevelGroupInfo, List<LevelInfo>> GetAvaliableLevel(PlayerData data)
        {
            if (data == null)
            {
                return new SortedDictionary<LevelGroupInfo, List<LevelInfo>>();
            }

            SortedDictionary<LevelGroupInfo, List<LevelInfo>> dic = new SortedDictionary<LevelGroupInfo, List<LevelInfo>>();

            foreach (LevelGroupInfo groupInfo in StaticData.Instance.LevelGroupInfos.Values)
            {
                // Only the boolean of each check is used; the out result is discarded.
                eEnterLevelResult result;
                if (!data.EnterLevelGroupCheck(groupInfo, out result))
                {
                    continue;
                }


                List<LevelInfo> lst = new List<LevelInfo>();

                foreach (LevelInfo levelInfo in groupInfo.m_Levels)
                {
                    if (data.EnterLevelCheck(levelInfo, out result))
                    {
                        lst.Add(levelInfo);
                    }
                }

                if (lst.Count > 0)
                {
                    dic.Add(groupInfo, lst);
                }
            }

            return dic;
        }

        /// <summary>
        /// Returns main groups at index 0, bonus groups at 1 and activity groups at 2, and callers
        /// rely on those positions. data must not be null. Unlike GetAvaliableLevel, an enterable
        /// group is kept even when no level in it passes EnterLevelCheck, giving it an empty
        /// m_LevelList.
        /// </summary>
        public List<List<RuntimeLevelGroup>> GetRuntimeLevelGroup(PlayerData data)
        {
            var lsMain = new List<RuntimeLevelGroup>();
            var lsBonus = new List<RuntimeLevelGroup>();

            #region Count Main And Bonous Level Group

            foreach (LevelGroupInfo groupInfo in StaticData.Instance.LevelGroupInfos.Values)
            {
                // Groups whose m_CustomType is neither Normal nor Bonus are skipped here; activity
                // groups come only from the section below.
                if (groupInfo.m_CustomType == eLevelType.Normal)
                {
                    eEnterLevelResult result;
                    if (!data.EnterLevelGroupCheck(groupInfo, out result))
                    {
                        continue;
                    }

                    var oneLevelGroup = new RuntimeLevelGroup();

                    oneLevelGroup.m_GroupInfo = groupInfo;
                    oneLevelGroup.m_Status = eLevelStatus.Enabled;

                    foreach (LevelInfo levelInfo in groupInfo.m_Levels)
                    {
                        if (data.EnterLevelCheck(levelInfo, out result))
                        {
                            var level = new RuntimeLevel();

                            level.m_Info = levelInfo;
                            level.m_Status = eLevelStatus.Enabled;

                            oneLevelGroup.m_LevelList.Add(level);
                        }
                    }

                    lsMain.Add(oneLevelGroup);
                }
                else if (groupInfo.m_CustomType == eLevelType.Bonus)
                {
                    eEnterLevelResult result;
                    if (!data.EnterLevelGroupCheck(groupInfo, out result))
                    {
                        continue;
                    }

                    var oneLevelGroup = new RuntimeLevelGroup();

                    oneLevelGroup.m_GroupInfo = groupInfo;
                    oneLevelGroup.m_Status = eLevelStatus.Enabled;

                    foreach (LevelInfo levelInfo in groupInfo.m_Levels)
                    {
                        if (data.EnterLevelCheck(levelInfo, out result))
                        {
                            var level = new RuntimeLevel();

                            level.m_Info = levelInfo;
                            // A bonus level is Perfect when the player's rank check for its limit
                            // type and required rank passes, and Enabled otherwise. Main levels
                            // are always Enabled.
                            level.m_Status = data.CheckLevelGroupRank(levelInfo.m_LimitType, levelInfo.m_RankRequired) ? eLevelStatus.Perfect : eLevelStatus.Enabled;

                            oneLevelGroup.m_LevelList.Add(level);
                        }
                    }

                    lsBonus.Add(oneLevelGroup);
                }
            }
            #endregion

            #region Count Activity Level Group

            var lsActivity = new List<RuntimeLevelGroup>();

            var lsActivityInfo = GetLevelGroupActivities();
            if (lsActivityInfo != null)
            {
                foreach (var activity in lsActivityInfo)
                {
                    if (activity.m_Parameters.Count <= 0)
                    {
                        continue;
                    }

                    // The first parameter is looked up as a level group id; if the lookup returns
                    // null, that activity adds nothing.
                    var levelGroupInfo = StaticData.Instance.FindLevelGroupInfo(activity.m_Parameters[0]);
                    if (levelGroupInfo != null)
                    {
                        var levelGroup = new RuntimeLevelGroup();

                        levelGroup.m_GroupInfo = levelGroupInfo;
                        levelGroup.m_Status = eLevelStatus.Enabled;

                        // Activity levels skip both enter checks, so every level of the group
                        // appears as Enabled whatever the player's progress. Two activities naming
                        // the same group id add that group twice.
                        foreach (var levelInfo in levelGroupInfo.m_Levels)
                        {
                            var level = new RuntimeLevel();

                            level.m_Info = levelInfo;
                            level.m_Status = eLevelStatus.Enabled;

                            levelGroup.m_LevelList.Add(level);
                        }

                        lsActivity.Add(levelGroup);
                    }
                }
            }

            #endregion

            // The order of these three Adds fixes the indices 0, 1 and 2 that callers read.
            var ret = new List<List<RuntimeLevelGroup>>();

            ret.Add(lsMain);
            ret.Add(lsBonus);
            ret.Add(lsActivity);

            return ret;
        }

        /// <summary>
        /// Keyed by integer; filled only through the Activities setter or by callers mutating the
        /// returned dictionary.
        /// </summary>
        private Dictionary<int, ActivityInfo> m_Activities;
    }
}
