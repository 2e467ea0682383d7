/*
 * Mission settings shared through a lazily created singleton, as ConfigForLocBombGun does: the
 * cooldown between missions and eight groups of missions, two for each world (levels 0-5 and
 * 6-8 of the furthest level played). The current mission is the one Progress.shop points at.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionConfigNew : ScriptableObject
{
    private const string AssetName = "MissionConfigNew";

    private static MissionConfigNew _instance;

    public static MissionConfigNew instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load(AssetName) as MissionConfigNew;
                if (_instance == null) _instance = ScriptableObject.CreateInstance<MissionConfigNew>();
            }
            return _instance;
        }
    }

    public enum MissionType { none, KillEnemy, DestroyObj, ReachMeters, CollectRuby }

    /// <summary>
    /// Cooldown in minutes after a reward is taken.
    /// </summary>
    public int TimeIntoMissions = 2;

    public List<MissionGroup> config = new List<MissionGroup>();

    [Serializable]
    public class MissionGroup
    {
        public List<Mission> MissionsList = new List<Mission>();
    }

    /// <summary>
    /// Description is a key of the language file; "*" in its text stands for CountToWin.
    /// </summary>
    [Serializable]
    public class Mission
    {
        public MissionType Type;
        public int CountToWin;
        public int Reward;
        public string Description;
    }

    public Mission GetCurrentMisInfo()
    {
        return config[Progress.shop.MissionConfigIndex].MissionsList[Progress.shop.MissionCurrentIndex];
    }

    public string GetCurrentMisDescription()
    {
        return GetCurrentMisInfo().Description;
    }
}
