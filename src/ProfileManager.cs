/*
 * Loads the profile list from PlayerPrefs on first access of profiles and caches it. Save writes
 * the whole list back as JSON, and the one-argument Save appends a profile first, so a profile
 * changed in place needs a plain Save() call.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Keeps every profile in PlayerPrefs as JSON text, read on first use.
/// </summary>
public static class ProfileManager {
    const string prefsKey = "Profiles";

    static List<Profile> _profiles;
    public static List<Profile> profiles {
        get {
            if (_profiles == null) {
                _profiles = PlayerPrefs.HasKey (prefsKey)
                    ? JsonMapper.ToObject<List<Profile>> (PlayerPrefs.GetString (prefsKey))
                    : new List<Profile> ();
            }
            return _profiles;
        }
    }

    public static void Save () {
        PlayerPrefs.SetString (prefsKey, JsonMapper.ToJson (profiles));
        PlayerPrefs.Save ();
    }

    public static void Save (Profile profile) {
        profiles.Add (profile);
        Save ();
    }

    public static int FindProfileIndex (string name) {
        return profiles.FindIndex (p => p.name == name);
    }

    public static int GetMaxMedalCount () {
        // Max throws on an empty sequence, hence the zero check.
        return profiles.Count == 0 ? 0 : profiles.Max (p => p.skills.Count);
    }
}
