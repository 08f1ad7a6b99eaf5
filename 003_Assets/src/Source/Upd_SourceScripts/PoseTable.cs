/*
 * Looks up a Pose first by pose Type and then by character type; each Pose turns its BSC action
 * name into a take clip name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PoseTable
{
    public enum Type
    {
        // Battle Collection
        Wait_Battle = 1,
        Wait_State = 2,
        Wait_LieDown = 3,
        Die = 4,
        Hit = 5,
        Run = 6,
        Attack01 = 7,
        Attack02 = 8,
        Attack03 = 9,
        Skill01_Single = 10,
        Skill02_All = 11,
        Skill03_Support = 12,
        Skill04 = 13,
        Skill05 = 14,
        Skill06 = 15,
        Skill07 = 16,
        Skill08 = 17,
        Skill09 = 18,
        Skill10 = 19,
        Skill11 = 20,
        // ~Battle

        // Normal Collection
        Wait_Normal = 101,
        /// <summary>
        /// Values after Wait_Normal count up from 101, so Wave is 102 and Stretch is 111.
        /// </summary>
        Wave,
        WashFace,
        Happy,
        Angry,
        Consider,
        Lazy,
        Bow,
        Sleep,
        Mad,
        Stretch,
        // ~Normal
    }

    public class Pose
    {
        public Type type;
        // Key
        public int charType;

        public string bscName;
        public string clipName
        {
            get
            {
                // Read from the loaded BSC table on every access; an unknown bscName throws
                // KeyNotFoundException.
                return AnimationData.mBSCData.mFullDataList[bscName].TakeName;
            }
        }
    }

    // table has this order: hash[type][charaType].
    public Dictionary<Type, Dictionary<int, Pose>> table;
}
