/*
 * An upgrade station. A player entering the trigger gets an interactable that re-reads their
 * current weapon whenever it is checked or displayed, so a swap made while standing here is seen.
 * Upgrading needs the weapon level below the current floor number, stats for the next level, and
 * gold at least the current level's stat.gold. On activation the weapon levels up, its model and
 * stats refresh, gold is deducted and the station animates.
 */
using UnityEngine;
using DG.Tweening;

public class WeaponUpgrade : MonoBehaviour {
    void OnTriggerEnter2D (Collider2D col) {
        var player = col.GetComponent<PlayerControl> ();
        if (player == null)
            return;

        var weapon = player.GetComponent<ItemSlot> ().inventory.currentWeapon;
        player.TouchListener (new WeaponUpgradeInteractable (this, weapon, player), this);
    }

    void OnTriggerExit2D (Collider2D col) {
        var player = col.GetComponent<PlayerControl> ();

        if (player != null) {
            player.DetatchListener (this);
        }
    }

    void PlayActivateAnimation () {
        GetComponent<Animator> ().SetTrigger ("Activate");
    }
    class WeaponUpgradeInteractable : IInteractableOrNot, Iinteractable, IShowingText {
        private WeaponUpgrade behaviour;
        private Weapon weapon;
        private PlayerControl player;
        public WeaponUpgradeInteractable (WeaponUpgrade _behaviour, Weapon _weapon, PlayerControl _player) {
            this.behaviour = _behaviour;
            this.weapon = _weapon;
            this.player = _player;
        }

        public bool isInteractable {
            get {
                weapon = player.GetComponent<ItemSlot> ().inventory.currentWeapon;
                int cost = weapon.stat.gold;
                // Caps upgrades per floor: on floor 2 a level 1 weapon may rise, a level 2 one may
                // not.
                bool levelCondition = weapon.weaponLevel < FloorManager.instance.FloorNum;
                bool upgradable = weapon.upgradable;
                bool moneyCondition = PlayerStatus.instance.playerGolds[player.playerInput] >= cost;

                return levelCondition && upgradable && moneyCondition;
            }
        }
        /// <summary>
        /// Acts on the weapon last read by isInteractable or DisplayText, not on control's
        /// inventory directly.
        /// </summary>
        public void Activate (PlayerControl control) {
            // Read before Upgrade, which swaps stat for the next level's values, so the price paid
            // is the current level's.
            int cost = weapon.stat.gold;
            weapon.Upgrade ();
            control.GetComponent<ItemSlot> ().RefreshWeapon ();
            PlayerStatus.instance.playerGolds[control.playerInput] -= cost;

            behaviour.PlayActivateAnimation ();
        }

        public string DisplayText () {
            weapon = player.GetComponent<ItemSlot> ().inventory.currentWeapon;
            int cost = weapon.stat.gold;

            bool levelCondition = weapon.weaponLevel < FloorManager.instance.FloorNum;
            bool upgradable = weapon.upgradable;
            bool moneyCondition = PlayerStatus.instance.playerGolds[player.playerInput] >= cost;

            // Message priority: no next level wins over the floor cap, which wins over lack of
            // gold.
            if (!upgradable)
                return string.Format (LangDB.dictionary["upgradeMax"], weapon.name);

            if (!levelCondition)
                return string.Format (LangDB.dictionary["upgradeMaxThisFloor"], weapon.name);

            if (!moneyCondition)
                return string.Format (LangDB.dictionary["upgradeDisabled"], weapon.name, cost);

            return string.Format (LangDB.dictionary["upgrade"], weapon.name, cost);
        }

        public Transform GetTransform () {
            return behaviour.transform;
        }
    }
}
