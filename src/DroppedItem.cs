/*
 * A pickup lying in the world or on sale in a shop. When a player's collider enters the trigger,
 * it registers one of four interactables with that player, chosen by forSale and by whether key is
 * "potion". The interactable is keyed by this component so OnTriggerExit2D can detach it.
 * Activating any of them passes this object to the player's ItemSlot, which applies the item and
 * destroys the pickup; the for-sale variants then deduct gold. Free items bounce in along z when
 * they start.
 */
using UnityEngine;
using DG.Tweening;

public class DroppedItem : MonoBehaviour {
    public string key;
    public int level;
    public int cost;
    public bool forSale;

    Item _item;
    /// <summary>
    /// Built lazily from key and level on first read and cached; Item.GetItem throws for a key
    /// found in no item database.
    /// </summary>
    public Item item {
        get {
            if (_item != null)
                return _item;
            else {
                _item = Item.GetItem (key, level);
                return _item;
            }
        }
        set { this._item = value; }
    }

    /// <summary>
    /// Rebuilds the cached item. This is needed after key or level change, since the getter only
    /// builds when the cache is empty.
    /// </summary>
    public void SetItem () {
        _item = Item.GetItem (key, level);
    }

    void Start () {
        if (forSale)
            return;

        // Casting to Vector2 drops z, so the bounce below starts from z = -2 and lands at 0 over
        // 0.6 seconds.
        transform.position = (Vector2) transform.position;
        transform.DOMoveZ (-2f, 0.6f).SetEase (Ease.OutBounce).From ();
    }

    void OnTriggerEnter2D (Collider2D col) {
        var player = col.GetComponent<PlayerControl> ();
        if (player == null)
            return;

        if (!forSale) {
            if (key == "potion") {
                player.TouchListener (new PotionInteractable (this, player), this);
            } else
                player.TouchListener (new DroppedInteractable (this), this);
        } else {
            if (key == "potion") {
                player.TouchListener (new PotionForSaleInteractable (this, player, cost), this);
            } else
                player.TouchListener (new ItemForSaleInteractable (this, player, cost), this);
        }
    }

    void OnTriggerExit2D (Collider2D col) {
        var player = col.GetComponent<PlayerControl> ();

        if (player != null) {
            // Detaches by this component, the same key passed to TouchListener on entry.
            player.DetatchListener (this);
        }
    }

    /// <summary>
    /// Free non-potion pickup; it does not implement IInteractableOrNot, so this class adds no
    /// condition on activation.
    /// </summary>
    class DroppedInteractable : Iinteractable, IShowingText {
        private DroppedItem item;

        public DroppedInteractable (DroppedItem _item) { this.item = _item; }

        public void Activate (PlayerControl control) {
            control.GetComponent<ItemSlot> ().GetItem (item);
        }

        public string DisplayText () {
            // Accessories add their description text from ItemDescriptionDB; other items show only
            // the name.
            if (item.item is Accessory)
                return string.Format (LangDB.dictionary["getItemWithInfo"], item.item.name, ItemDescriptionDB . dictionary[item.item.key] . text);
            return string.Format (LangDB.dictionary["getItem"], item.item.name);
        }

        public Transform GetTransform () {
            return item.transform;
        }
    }

    /// <summary>
    /// Free potion, usable only while the player is below the potion cap.
    /// </summary>
    class PotionInteractable : IInteractableOrNot, Iinteractable, IShowingText {
        private DroppedItem item;
        private PlayerControl player;

        public PotionInteractable (DroppedItem _item, PlayerControl _player) {
            player = _player;
            this.item = _item;
        }

        public bool isInteractable {
            get {
                return !player.GetComponent<ItemSlot> ().IsPotionMax ();
            }
        }

        public void Activate (PlayerControl control) {
            control.GetComponent<ItemSlot> ().GetItem (item);
        }

        public string DisplayText () {
            if (player.GetComponent<ItemSlot> ().IsPotionMax ())
                return string.Format (LangDB.dictionary["maxPotion"], item.item.name);
            return string.Format (LangDB.dictionary["getItem"], item.item.name);
        }

        public Transform GetTransform () {
            return item.transform;
        }
    }

    class PotionForSaleInteractable : IInteractableOrNot, Iinteractable, IShowingText {
        private DroppedItem item;
        private PlayerControl player;
        private int cost;

        public PotionForSaleInteractable (DroppedItem _item, PlayerControl _player, int _cost) {
            player = _player;
            this.item = _item;
            this.cost = _cost;
        }

        public bool isInteractable {
            get {
                var slot = player.GetComponent<ItemSlot> ();
                var gold = PlayerStatus.instance.playerGolds[player.playerInput];

                var hasRoom = !slot.IsPotionMax ();
                // Uses the cost captured when the player entered the trigger.
                var canAfford = gold >= cost;

                return hasRoom && canAfford;
            }
        }

        public void Activate (PlayerControl control) {
            control.GetComponent<ItemSlot> ().GetItem (item);
            // Deducted after GetItem queued the pickup's destruction; cost is a plain field on the
            // DroppedItem, so it is still readable in this frame.
            PlayerStatus.instance.playerGolds[control.playerInput] -= item.cost;
        }

        /// <summary>
        /// Message priority: a full potion stack wins over lack of gold, which wins over the normal
        /// buy prompt.
        /// </summary>
        public string DisplayText () {
            if (player.GetComponent<ItemSlot> ().IsPotionMax ())
                return string.Format (LangDB.dictionary["maxPotionBuy"], item.item.name);
            if (PlayerStatus.instance.playerGolds[player.playerInput] < cost)
                return string.Format (LangDB.dictionary["buyItemDisabled"], item.item.name, item.cost);
            return string.Format (LangDB.dictionary["buyItem"], item.item.name, item.cost);
        }

        public Transform GetTransform () {
            return item.transform;
        }
    }

    /// <summary>
    /// Non-potion shop item. Only gold is checked, since ItemSlot.GetItem swaps out a held
    /// accessory or displaced weapon instead of refusing.
    /// </summary>
    class ItemForSaleInteractable : IInteractableOrNot, Iinteractable, IShowingText {
        private DroppedItem item;
        private PlayerControl player;
        private int cost;

        public ItemForSaleInteractable (DroppedItem _item, PlayerControl _player, int _cost) {
            player = _player;
            this.item = _item;
            this.cost = _cost;
        }

        public bool isInteractable {
            get {
                var gold = PlayerStatus.instance.playerGolds[player.playerInput];

                return gold >= cost;
            }
        }

        public void Activate (PlayerControl control) {
            control.GetComponent<ItemSlot> ().GetItem (item);
            PlayerStatus.instance.playerGolds[control.playerInput] -= item.cost;
        }

        public string DisplayText () {
            // Affordable accessories show their description as well; unaffordable items of any
            // kind get the disabled prompt.
            if (PlayerStatus.instance.playerGolds[player.playerInput] >= cost) {
                if (item.item is Accessory)
                    return string.Format (LangDB.dictionary["buyItemWithInfo"], item.item.name, ItemDescriptionDB . dictionary[item.item.key] . text, item.cost);
                return string.Format (LangDB.dictionary["buyItem"], item.item.name, item.cost);
            }
            return string.Format (LangDB.dictionary["buyItemDisabled"], item.item.name, item.cost);
        }

        public Transform GetTransform () {
            return item.transform;
        }
    }

}
