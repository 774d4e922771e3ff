/*
 * Keeps the in-game overlay: per-player HUD panels, per-player info panels, and floating health
 * and stamina bars that follow characters. Start publishes the component through a static instance
 * and hooks SetUpHUD to the player-status refresh event, so the panels are filled each time that
 * event fires. The static bar methods depend on that instance. They parent every bar under it and
 * keep one bar per target transform in static dictionaries, so repeated requests only refresh the
 * existing bar. Panels and info objects are addressed by each player's playerIndex.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DDDUI
{
    public class InGameHUD : MonoBehaviour
    {
        public PlayerHUD[] huds;
        [System.NonSerialized]
        public PlayerInfo[] infos;
        /// <summary>
        /// Static, so the maps are shared across HUD components; they are keyed by the followed
        /// transform, which allows one bar per character.
        /// </summary>
        public static Dictionary<Transform, HPBar> usedHPBars = new Dictionary<Transform, HPBar>();
        public static Dictionary<Transform, StaminaBar> usedStaminaBars = new Dictionary<Transform, StaminaBar>();
        public GameObject hpBarPrefab = null;
        public GameObject staminaBarPrefab = null;

        public static InGameHUD instance;

        // Use this for initialization
        void Start()
        {
            // This is a plain assignment, so it replaces any handler already set on the status
            // object instead of adding to it.
            PlayerStatus.instance.uiRefreshEvent = SetUpHUD;

            instance = this;
            
            foreach(var hud in huds)
            {
                // Panels stay hidden until SetUpHUD shows the slot of each player that exists.
                hud.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Enable health bar above character
        /// Prefab reference must be loaded already.
        /// if character already has health bar, just return as safe nest.
        /// </summary>
        public static void SetHPBar(Transform targetTransform, Stats stats)
        {
            var refBar = default(HPBar);
            // A second call for the same transform only refreshes the existing bar, so no
            // duplicate is created and the stats argument goes unused.
            if (usedHPBars.TryGetValue(targetTransform, out refBar))
            {
                refBar.Refresh();
                return;
            }

            // Reads the static instance, so Start must have run before any bar is requested.
            if (instance.hpBarPrefab == null) instance.LoadHPPrefab();
            
            GameObject newObject = Instantiate(instance.hpBarPrefab);
            newObject.transform.SetParent(instance.transform);
            // SetParent keeps the world scale, so the local scale is reset to keep the bar at its
            // prefab size relative to the HUD.
            newObject.transform.localScale = Vector3.one;

            HPBar newbar = newObject.GetComponent<HPBar>();
            newbar.SetTarget(targetTransform, stats);

            usedHPBars.Add(targetTransform, newbar);
        }
        /// <summary>
        /// Follows the same flow as SetHPBar, using the stamina prefab and the stamina map.
        /// </summary>
        public static void SetStaminaBar(Transform targetTransform, Stats stats)
        {
            var refBar = default(StaminaBar);
            if (usedStaminaBars.TryGetValue(targetTransform, out refBar))
            {
                refBar.Refresh();
                return;
            }

            if (instance.staminaBarPrefab == null) instance.LoadStaminaPrefab();

            GameObject newObject = Instantiate(instance.staminaBarPrefab);
            newObject.transform.SetParent(instance.transform);
            newObject.transform.localScale = Vector3.one;

            StaminaBar newbar = newObject.GetComponent<StaminaBar>();
            newbar.SetTarget(targetTransform, stats);

            usedStaminaBars.Add(targetTransform, newbar);
        }

        void LoadHPPrefab()
        {
            hpBarPrefab = Resources.Load<GameObject>("HPbar");
        }
        void LoadStaminaPrefab()
        {
            staminaBarPrefab = Resources.Load<GameObject>("StaminaBar");
        }

        /// <summary>
        /// Set HUD of each player
        /// </summary>
        public void SetUpHUD()
        {
            // Info panels are built once, on the first refresh.
            if (infos == null) InstantiateInfo();
            foreach (var player in DDDControl.PlayerManager.instance.players)
            {
                if (player == null) continue;

                huds[player.playerIndex].gameObject.SetActive(true);
                // Slots of inactive players are shown but left unbound; only Active players get
                // their HUD and info filled from the stats at the same index.
                if (PlayerStatus.instance.status[player.playerIndex] != PlayerStatus.CharacterStatus.Active) continue;
                Debug.Log("Setting HUD... : " + player.name);
                huds[player.playerIndex].SetHUD(player, PlayerStatus.instance.playerStats[player.playerIndex]);
                infos[player.playerIndex].SetInfo(PlayerStatus.instance.playerStats[player.playerIndex].GetComponent<PlayerControl>());
            }
        }

        void InstantiateInfo()
        {
            // Creates one info panel per possible player slot, not one per current player.
            infos = new PlayerInfo[DDDControl.PlayerManager.maxPlayers];
            for (int i = 0; i < infos.Length; i++)
            {
                var info = Instantiate(Resources.Load<GameObject>("playerInfo"));
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                info.transform.SetParent(this.transform, false);
                infos[i] = info.GetComponent<PlayerInfo>();
            }
        }
    }
}
