/*
 * Drives one player's HUD panel: name, color, HP bar, accessory icon, potion count, gold, medal
 * count, a floating item ring and a continue message on death. SetHUD binds the panel to a
 * character's stats and registers this panel's handlers on the character's item slot and death
 * event. It also builds the item ring under the parent canvas and fills every display once. After
 * binding, Update redraws the HP bar each frame and the gold text whenever it changes. GetImage is
 * shared with the item ring to turn an item into its icon.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class PlayerHUD : MonoBehaviour
    {
        public Image playerColor = null;
        public Text profileName = null;
        public GameObject HPBar = null;
        public Image accessory = null;
        public Text gold = null;
        public Text medal = null;
        public PotionCountDisplay potions = null;

        ItemRing itemRing = null;
        public GameObject ItemRingPrefab = null;
        public GameObject continueMessage = null;

        Stats playerStats;
        Inventory playerInven;
        int playerIndex = 0;

        static Sprite[] accessoryIconsLoaded = null;
        static Sprite[] weaponIconsLoaded = null;

        int prevGold = 0;

        public void SetHUD(Player player, Stats character)
        {
            profileName.text = player.name;
            playerStats = character;
            // The index comes from the status list, looked up by character, and selects the color,
            // gold and profile.
            var curPlayerIndex = PlayerStatus.instance.FindPlayerIndex(character);
            var slot = character.GetComponent<ItemSlot>();
            playerInven = slot.inventory;
            // These are assignments, so they replace any handlers already on the slot; the death
            // handler below is added with += instead.
            slot.OnAccessoryChanged = SetAccessoryImage;
            slot.OnPotionCountChanged = potions.SetPotionCount;
            potions.SetPotionCount(slot.inventory.potionCount);
            slot.OnItemRefresh = SetItemImage;
            slot.OnItemRotate = RotateItemImage;
            SetAccessoryImage();
            playerIndex = curPlayerIndex;
            playerColor.color = PlayerColor.GetBrightColor(curPlayerIndex);

            //setting item ring
            GameObject go = Instantiate(ItemRingPrefab);
            // The ring is placed on the canvas, not on this panel, so it can move over the
            // character.
            go.transform.SetParent(GetComponentInParent<Canvas>().transform);
            go.transform.localScale = Vector3.one;
            itemRing = go.GetComponent<ItemRing>();
            itemRing.SetItemRing(playerStats.transform);

            //setting continue message
            continueMessage.SetActive(false);
            character.dieEvent += ShowContinueMessage;
            continueMessage.GetComponentInChildren<HyperTextHandler>().SetDeviceType(player.control);

            SetItemImage();
            SetMedal();

            RefreshHPBar();
        }

        void Update()
        {
            // Nothing runs until SetHUD has bound a character.
            if (playerStats == null) return;

            RefreshHPBar();

            SetGold(playerIndex);
        }

        void RefreshHPBar()
        {
            // Skipped when max HP is 0, which avoids a division by zero; the clamp keeps the bar
            // between empty and full.
            if (playerStats.currentStats.maxHP != 0)
            {
                float curHPRatio = playerStats.currentHP / playerStats.currentStats.maxHP;
                this.HPBar.transform.localScale = new Vector3(Mathf.Clamp(curHPRatio, 0, 1), 1, 1);
            }
        }

        void SetAccessoryImage()
        {
            // With no accessory, a cleared sprite and a transparent color hide the slot.
            if (playerInven.currentAccessory == null)
            {
                accessory.sprite = null;
                accessory.color = Color.clear;
                return;
            }
            var sprite = GetImage(playerInven.currentAccessory);
            accessory.sprite = sprite;
            accessory.color = Color.white;
        }

        void SetItemImage()
        {
            itemRing.RefreshItemRing(playerInven.Items);
        }

        public void SetMedal()
        {
            var skillCount = DDDControl.PlayerManager.GetPlayer(playerIndex).profile.skills.Count;
            // The medal shows the profile's skill count and is hidden when there are none.
            if (skillCount > 0)
            {
                medal.gameObject.SetActive(true);
                medal.text = skillCount.ToString();
            }
            else
            {
                medal.gameObject.SetActive(false);
            }
        }

        void ShowContinueMessage(Stats stat, Stats attacker)
        {
            continueMessage.GetComponentInChildren<HyperTextHandler>().SetText(string.Format(LangDB.dictionary["continueMessage"], 1));
            continueMessage.SetActive(true);
        }

        void RotateItemImage()
        {
            itemRing.RotateItemRing(playerInven.Items);
        }

        public static Sprite GetImage(Item item)
        {
            //get image
            Sprite sprite;
            if (item is Weapon)
            {
                // Icon sets are loaded once into static arrays shared by all panels and matched by
                // sprite name equal to the item key; no match gives null.
                if (weaponIconsLoaded == null) weaponIconsLoaded = Resources.LoadAll<Sprite>("Images/weaponIcons");
                sprite = weaponIconsLoaded.FirstOrDefault(s => s.name == item.key);
            }
            else if (item is Accessory)
            {
                if (accessoryIconsLoaded == null) accessoryIconsLoaded = Resources.LoadAll<Sprite>("Images/accessoryIcons");
                sprite = accessoryIconsLoaded.FirstOrDefault(s => s.name == item.key);
            }
            else if (item is Consumable)
            {
                // Consumable icons are loaded by path on every call.
                sprite = Resources.Load<Sprite>("Images/Consumable/" + item.key);
            }
            else
            {
                // Any other item type throws.
                throw new Exception("Trying to get image of invalid item");
            }

            return sprite;
        }

        void SetGold(int index)
        {
            int curGolds = PlayerStatus.instance.playerGolds[index];
            // The text is written only when the value changes; because prevGold starts at 0, a
            // gold value of 0 leaves the authored text in place.
            if (prevGold == curGolds) return;
            gold.text = curGolds.ToString();
            prevGold = curGolds;
        }
    }
}
