using System;
using System.Collections.Generic;
using System.Linq;
using DDDControl;
using UnityEngine;

/// <summary>
/// State of the run for up to four players: gold, inventories and spawned characters, by player
/// index. Lives on one persistent object with the run's GameProgress.
/// </summary>
public class PlayerStatus : MonoBehaviour {
    public enum CharacterStatus { Empty, Active, Dead }

    public static PlayerStatus instance;

    // Starting weapon key for each character (Player.characterIndex), as the lobby mannequins hold.
    public string[] startingWeapons;

    public CharacterStatus[] status = new CharacterStatus[PlayerManager.maxPlayers];
    public int[] playerGolds = new int[PlayerManager.maxPlayers];
    public Stats[] playerStats = new Stats[PlayerManager.maxPlayers];
    public Inventory[] inventories = new Inventory[PlayerManager.maxPlayers];

    public Action uiRefreshEvent;

    public GameProgress progress { get; private set; }
    public bool initializeComplete { get; private set; }

    public IEnumerable<Stats> activePlayers {
        get { return playerStats.Where ((s, i) => s != null && status[i] == CharacterStatus.Active); }
    }

    public int activePlayerCount {
        get { return activePlayers.Count (); }
    }

    void Awake () {
        // A new run replaces one left over from an earlier run.
        if (instance != null && instance != this)
            Destroy (instance.gameObject);
        instance = this;
        DontDestroyOnLoad (gameObject);
        progress = GetComponent<GameProgress> ();
        KarmaManager.Initialize ();
    }

    // Players have all joined by now (PlayerManager from the title, or a test manager's OnEnable).
    void Start () {
        foreach (var player in PlayerManager.instance.players) {
            var inventory = new Inventory ();
            inventory.Items.AddItem (new Weapon (startingWeapons[player.characterIndex]));
            inventories[player.playerIndex] = inventory;
        }
        initializeComplete = true;
    }

    public int FindPlayerIndex (Stats stat) {
        return Array.IndexOf (playerStats, stat);
    }

    public void SetPlayerStatus (Stats stat, int index) {
        playerStats[index] = stat;
        status[index] = CharacterStatus.Active;
        stat.dieEvent -= OnPlayerDie;
        stat.dieEvent += OnPlayerDie;

        stat.GetComponent<ItemSlot> ().Initialize (inventories[index]);
        RefreshPlayerStats (inventories[index]);

        // The HUD is set up once, when every joined player has a character.
        if (PlayerManager.instance.players.All (p => playerStats[p.playerIndex] != null))
            uiRefreshEvent?.Invoke ();
    }

    /// <summary>
    /// The owner's basic stats become its base stats (MonsterDB) plus its weapon and accessory.
    /// </summary>
    public void RefreshPlayerStats (Inventory inventory) {
        int index = Array.IndexOf (inventories, inventory);
        if (index == -1 || playerStats[index] == null)
            return;

        var stat = playerStats[index];
        var baseStats = MonsterDB.dictionary[stat.monsterName];
        var sum = baseStats;
        if (inventory.Items.Count > 0)
            sum += inventory.currentWeapon.stat;
        if (inventory.currentAccessory != null)
            sum += inventory.currentAccessory.data.spec;
        // A weapon row's gold is its upgrade price, not something the player drops.
        sum.gold = baseStats.gold;
        stat.ChangeBasicStats (sum);
    }

    void OnPlayerDie (Stats me, Stats attacker) {
        int index = FindPlayerIndex (me);
        if (index != -1)
            status[index] = CharacterStatus.Dead;
    }
}
