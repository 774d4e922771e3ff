/*
 * Debug hooks that log all profiles as JSON, clear every profile's skills and achievements and
 * save, reset Steam stats, or unlock the moregold achievement.
 */
using LitJson;
using UnityEngine;

public class InGameDataPeek : MonoBehaviour {
    public void ShowProfiles () {
        Debug.Log (JsonMapper.ToJson (ProfileManager.profiles));
    }

    public void FlushProfiles () {
        ProfileManager.profiles.ForEach (p => {
            p.skills.Clear ();
            p.achievements.Clear ();
        });

        ProfileManager.Save ();

        Debug.Log ("Flushed All Achievements!");
    }
    public void ResetAchievement () {
        Achievement.ResetAchievement ();
    }

    public void AddAchievement () {
        Achievement.SetAchivement ("moregold");
    }
}
