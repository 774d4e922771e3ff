/*
 * Spawns one character per registered player once player status has finished initializing, but
 * only on the starting floor or when no FloorManager exists.
 */
using UnityEngine;
using DDDControl;

public class PlayerSpawner : MonoBehaviour {
    public GameObject playerPrefab;
    public Transform[] spawnPositions;
    private bool spawned;
    void Update()
    {
        if (spawned || !PlayerStatus.instance.initializeComplete)
            return;
        else spawned = true;
        if (FloorManager.instance != null && FloorManager.instance.FloorNum != FloorManager.instance.startFloor)
        {
            return;
        }
        SpawnCharacters();
    }
    public void SpawnCharacters()
    {
        foreach (var player in DDDControl.PlayerManager.instance.players)
        {
            Debug.Log("Make playable character " + player.playerIndex);
            
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Characters/Girl");
            // spawnPositions needs an entry for every playerIndex.
            GameObject playableCharacter = Instantiate(prefab, spawnPositions[player.playerIndex].position, Quaternion.identity);
            PlayerControl pc = playableCharacter.GetComponent<PlayerControl>();
            // Setting playerInput swaps in the player's model and input before this object's Start
            // runs.
            pc.playerInput = player.playerIndex;
            PlayerStatus.instance.SetPlayerStatus(playableCharacter.GetComponent<Stats>(), player.playerIndex);
            var stats = playableCharacter.GetComponent<Stats>();
            stats.SetSkills(player.profile.skills);
            stats.resetCurrentStats();
        }
    }
}
