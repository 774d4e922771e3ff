/*
 * Keeps run-wide progress: cleared stages, kill counts per weapon key and gold gathered, plus one
 * snapshot of karma, inventories, gold and kill counts. SaveState deep-copies the live values into
 * the snapshot. LoadState copies them back, counts the reload and zeroes goldGathered. LoadState
 * needs an earlier SaveState, as the snapshot starts null.
 */
using Cinemachine;
using DDDControl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameProgress : MonoBehaviour {
    /// <summary>
    /// tutorial is -1, so dungeon, ice, lava and city take 0 to 3.
    /// </summary>
    public enum Stages {tutorial=-1, dungeon, ice, lava, city };
    public List<Stages> clearedStages = new List<Stages>();

    public Dictionary<string, int> killCount = new Dictionary<string, int>();


    [NonSerialized]
    public int loadCount = 0;
    GameState lastState = null;

    public int goldGathered = 0;

    public void AddKill (string weaponKey) {
        if (killCount.ContainsKey (weaponKey)) {
            killCount[weaponKey]++;
        } else {
            killCount.Add (weaponKey, 1);
        }
    }

    public void AddClearedStage (string stageName) {
        // Enum.Parse throws for a name that is not a Stages member; each call appends, so a stage
        // cleared twice appears twice.
        var stage = (Stages) Enum.Parse (typeof (Stages), stageName);
        clearedStages.Add (stage);

        foreach (var player in PlayerManager.instance.players) {
            if (player.profile.achievements.ContainsKey (stageName)) {
                player.profile.achievements[stageName]++;
            } else {
                player.profile.achievements.Add (stageName, 1);
            }
        }

        ProfileManager.Save ();

    }

    public void SaveState () {
        lastState = new GameState ();

        lastState.karmaState = KarmaManager.SaveState ();

        lastState.inventories = PlayerStatus.instance.inventories.Select (i => i == null ? null : i.Clone).ToArray ();
        lastState.playerGolds = (int[]) PlayerStatus.instance.playerGolds.Clone ();
        lastState.killCount = new Dictionary<string, int> (killCount);

        Debug.Log ("Saved Gold : " + lastState.playerGolds[0]);
    }

    public void LoadState () {
        KarmaManager.LoadState (lastState.karmaState);

        // Clones again on load so the snapshot is never shared with live state and can be restored
        // any number of times.
        PlayerStatus.instance.inventories = lastState.inventories.Select (i => i == null ? null : i.Clone).ToArray ();
        PlayerStatus.instance.playerGolds = (int[]) lastState.playerGolds.Clone ();
        this.killCount = new Dictionary<string, int> (lastState.killCount);

        loadCount++;
        goldGathered = 0;
    }

    private class GameState {

        public KarmaState karmaState;

        public Inventory[] inventories;
        public int[] playerGolds;
        public Dictionary<string, int> killCount;
    }
}
