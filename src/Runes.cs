/*
 * Static tables for four rune types: per-level values with a maximum total (Stats), per-level
 * chances with a group chance (Chances), and sprite and description names. RuneData and RuneChance
 * read a value by level index clamped to their array, and return 0 when the array is null or
 * empty. GetSpriteName appends the level number to the type's sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Runes
{
    public enum RuneType
    {
        Armor    = 0,
        Upgrade  = 1,
        SphereSpeed = 2,
        PointsSpeed = 3
    }

    public class RuneData
    {
        public float[] Values;
        public float TotalMaxValue;

        public RuneData(float[] values, float maxValue)
        {
            Values = values;
            TotalMaxValue = maxValue;
        }

        /// <summary>
        /// The level is a 0-based index, and out-of-range levels clamp: Armor at level 5 reads
        /// index 2 (6), and level -1 reads index 0 (2).
        /// </summary>
        public float ValueByLevel(int level)
        {
            if (Values == null || Values.Length == 0)
            {
                return 0f;
            }

            level = Mathf.Clamp(level, 0, Values.Length - 1);

            return Values[level];
        }
    }

    public class RuneChance
    {
        public float[] Values;
        public float TotalChance;
        public RuneType Type;

        public RuneChance(RuneType type, float[] values, float groupChance)
        {
            Values = values;
            TotalChance = groupChance;
            Type = type;
        }

        /// <summary>
        /// Same clamped lookup as RuneData.ValueByLevel, applied to the chance values.
        /// </summary>
        public float ValueByLevel(int level)
        {
            if (Values == null || Values.Length == 0)
            {
                return 0f;
            }

            level = Mathf.Clamp(level, 0, Values.Length - 1);

            return Values[level];
        }
    }
    /// <summary>
    /// Each table here lists three per-level entries per type.
    /// </summary>
    public static int MaxLevel = 3;

    /// <summary>
    /// Values are indexed by level: Armor gives 2, 4 and 6 with a TotalMaxValue of 30, and both
    /// speed types rise in steps of about 0.053 up to 0.16.
    /// </summary>
    public static Dictionary<RuneType, RuneData> Stats = new Dictionary<RuneType, RuneData>()
    {
        { RuneType.Armor,       new RuneData(new float[] {2f, 4f, 6f},  30) },
        { RuneType.Upgrade,     new RuneData(new float[] {1, 2f, 3f},   15) },
        { RuneType.SphereSpeed, new RuneData(new float[] {0.053f, 0.106f, 0.16f},    0.8f) },
        { RuneType.PointsSpeed, new RuneData(new float[] {0.053f, 0.106f, 0.16f},  0.8f) }
    };

    /// <summary>
    /// Per-level chances, with a group chance of 1 for every type; the last entry is 0 for all
    /// four, and Upgrade is nonzero only at index 0.
    /// </summary>
    public static RuneChance[] Chances = new RuneChance[]
    {
        new RuneChance(RuneType.Armor, new float[]          {80f, 50f, 0f},        1f),
        new RuneChance(RuneType.Upgrade, new float[]        {80, 0f, 0f},         1f),
        new RuneChance(RuneType.SphereSpeed, new float[]    {80f, 50f, 0f},        1f),
        new RuneChance(RuneType.PointsSpeed, new float[]    {80f, 50f, 0f},        1f)
    };

    public static Dictionary<RuneType, string> SpritesSet = new Dictionary<RuneType, string>()
    {
        { RuneType.Armor,       "OrganismArmor" },
        { RuneType.Upgrade,     "OrganismUpgrade" },
        { RuneType.SphereSpeed, "OrganismSpeed" },
        { RuneType.PointsSpeed, "AntibodiesSpeed" }
    };
    
    /// <summary>
    /// For example, Armor at level 2 gives "OrganismArmor2"; every enum value has an entry, so the
    /// lookup finds all four types.
    /// </summary>
    public static string GetSpriteName(RuneType rType, int level)
    {
        return SpritesSet[rType] + level;
    }

    /// <summary>
    /// One description key for each rune type.
    /// </summary>
    public static Dictionary<RuneType, string> EndLevelRuneDesc = new Dictionary<RuneType, string>()
    {
        { RuneType.Armor,       "GeneOrganismsArmor" },
        { RuneType.Upgrade,     "GeneOrganismsUpgrade" },
        { RuneType.SphereSpeed, "GeneOrganismsSpeed" },
        { RuneType.PointsSpeed, "GeneAntibodiesSpeed" }
    };
}
