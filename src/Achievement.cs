/*
 * Thin wrappers over Steam user stats. They unlock an achievement only when Steam reports it
 * unset, then store it. They also reset all stats and achievements, and add to or overwrite
 * integer stats. Each method catches and logs any exception, so a Steam failure never reaches the
 * caller. The stat methods do not call StoreStats themselves.
 */
using Steamworks;
using UnityEngine;

public class Achievement {
    /// <summary>
    /// Calls to this method are compiled only when STANDALONE is defined; the method then throws.
    /// </summary>
    [System.Diagnostics.Conditional ("STANDALONE")]
    static void SkipAchievement () {
        throw new System.Exception ("Playing Not in STEAM!!");
    }

    public static void SetAchivement (string key) {
        try {
            bool isAchieved;
            SteamUserStats.GetAchievement (key, out isAchieved);
            if (!isAchieved) {
                Debug.Log ("GetAchievement returned false");
                SteamUserStats.SetAchievement (key);
                SteamUserStats.StoreStats ();
                Debug.Log ("Set Achievement");
            } else
                Debug.Log ("GetAchievement returned true");
        } catch (System.Exception e) {
            Debug.Log (e);
        }
    }

    public static void ResetAchievement () {
        try {
            SteamUserStats.ResetAllStats (true);
        } catch (System.Exception e) {
            Debug.Log (e);
        }
    }

    public static int AddStats(string key, int count = 1)
    {
        try
        {
            int num;
            SteamUserStats.GetStat(key, out num);
            // Example: a stored 4 with count 1 gives 5, which is set and returned; 0 is returned
            // if anything throws.
            var newNum = num + count;
            SteamUserStats.SetStat(key, newNum);
            return newNum;
        } catch (System.Exception e)
        {
            Debug.Log(e);
            return 0;
        }
    }
    public static void SetStats(string key, int count)
    {
        try
        {
            int num;
            SteamUserStats.GetStat(key, out num);
            if (num == count) return;
            SteamUserStats.SetStat(key, count);
        } catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
}
