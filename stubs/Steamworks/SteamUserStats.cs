// Stand-in for Steamworks.NET's SteamUserStats: achievements and int stats kept in memory for the process.
using System.Collections.Generic;

namespace Steamworks
{
    // Every name counts as defined: an achievement not yet set reads as not achieved, a stat not yet set reads 0,
    // and the calls succeed.
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName) { achieved.Add(pchName); return true; }

        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData) { stats[pchName] = nData; return true; }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            stats.Clear();
            if (bAchievementsToo)
                achieved.Clear();
            return true;
        }

        // Nothing to upload: the store is already where it is kept.
        public static bool StoreStats() { return true; }
    }
}
