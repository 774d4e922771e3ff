using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the run's floor counter. Floor layouts come from FloorDB and repeat once the counter
/// passes them; floor 0 is the tutorial and the later ones follow GameProgress.Stages.
/// </summary>
public class FloorManager : MonoBehaviour {
    public static FloorManager _instance;
    public static FloorManager instance { get { return _instance; } }

    public int startFloor = 0;
    public DungeonMaker dungeonMaker;

    public int FloorNum { get; private set; }

    public int maxFloor { get { return FloorDB.list.Count; } }

    public List<List<int>> roomCountsForEachFloor {
        get { return FloorDB.list.Select(floor => floor.roomCountPerZone).ToList(); }
    }

    public string currentFloorName {
        get { return ((GameProgress.Stages)(FloorNum % maxFloor - 1)).ToString(); }
    }

    void Awake() {
        _instance = this;
        FloorNum = startFloor;
    }

    public void ToNextFloor() {
        GameProgress progress = PlayerStatus.instance.progress;
        progress.AddClearedStage(currentFloorName);
        progress.SaveState();
        FloorNum++;
        RebuildDungeon();

        PlayerSpawner spawner = FindObjectOfType<PlayerSpawner>();
        Stats[] players = PlayerStatus.instance.playerStats;
        for (int i = 0; i < players.Length; i++) {
            if (players[i] != null)
                players[i].transform.position = spawner.spawnPositions[i].position;
        }
        FindObjectOfType<CameraFollowPlayer>().SetCameraPosition();
    }

    // Called on Continue, after the state saved on entering this floor is loaded back:
    // the floor is built anew and every player starts again at its entrance.
    public void ReloadFloor() {
        Stats[] players = PlayerStatus.instance.playerStats;
        for (int i = 0; i < players.Length; i++) {
            if (players[i] != null)
                Destroy(players[i].gameObject);
            players[i] = null;
        }
        RebuildDungeon();
        FindObjectOfType<PlayerSpawner>().SpawnCharacters();
        FindObjectOfType<CameraFollowPlayer>().SetCameraPosition();
    }

    private void RebuildDungeon() {
        // Disabling the maker destroys the rooms it made.
        dungeonMaker.gameObject.SetActive(false);
        dungeonMaker.gameObject.SetActive(true);
        dungeonMaker.MakeRoom();
        MusicManager.SetInitialMusic();
    }
}
