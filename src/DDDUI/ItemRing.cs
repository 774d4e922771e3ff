/*
 * Shows a ring of a character's weapon icons that follows the character on screen and hides itself
 * one second after the last change. SetItemRing must run first, to cache the child slots and the
 * text and to set the target. RefreshItemRing lays the icons out evenly and labels the front item.
 * RotateItemRing shows the ring and turns its pivot back by one slot, so Update's easing back to
 * zero plays as a spin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class ItemRing : MonoBehaviour
    {
        public Transform target;

        ItemRingComponent[] components;
        Text itemName;

        public void SetItemRing(Transform _target)
        {
            components = GetComponentsInChildren<ItemRingComponent>();
            itemName = GetComponentInChildren<Text>();
            target = _target;

            gameObject.SetActive(false);
        }

        public void RefreshItemRing(ItemSlot<Weapon> inventory)
        {
            //set delay
            if (gameObject.activeSelf == true)
            {
                // Restarting the timer keeps a visible ring up for one more second after each
                // change; a hidden ring stays hidden.
                CancelInvoke("DisableSelf");
                Invoke("DisableSelf", 1f);
            }

            //refreshing ring
            float angle = 360f / inventory.Count;
            int i = 0;
            foreach (var item in inventory)
            {
                components[i].gameObject.SetActive(true);
                components[i].SetItemImage(item);
                components[i].transform.localRotation = Quaternion.Euler(0f, 0f, -angle * i);
                i++;
            }
            // Slots beyond the item count are hidden.
            for (; i < components.Length; i++)
            {
                components[i].gameObject.SetActive(false);
            }

            //refreshing text
            if (inventory.Count != 0) itemName.text = GetItemDisplayName(inventory.Peek());
            else itemName.text = String.Empty;
        }

        string GetItemDisplayName(Item item)
        {
            // Each item type uses its own localized format string; any other type falls back to
            // the raw name.
            if (item is Weapon) return string.Format(LangDB.dictionary["useItem_weapon"], item.name);
            if (item is Potion) return string.Format(LangDB.dictionary["useItem_potion"], item.name);
            if (item is Throwable) return string.Format(LangDB.dictionary["useItem_throw"], item.name);
            if (item is Accessory) return string.Format(LangDB.dictionary["useItem_accessory"], item.name);

            return item.name;
        }

        public void RotateItemRing(ItemSlot<Weapon> inventory)
        {
            gameObject.SetActive(true);
            // Called directly so the position is correct in the same frame the ring appears.
            Update();
            CancelInvoke("DisableSelf");
            Invoke("DisableSelf", 1f);

            float angle = 0;
            //rotate 1 if the number of item is more than 1
            if (inventory.Count > 1) angle = 360f / inventory.Count;
            components[0].transform.parent.rotation = Quaternion.Euler(0f, 0f, -angle);
        }

        public void DisableSelf()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            iTween.RotateUpdate(components[0].transform.parent.gameObject, Vector3.zero, 1);
            // Re-placed every frame, so the ring tracks the target's world position on the canvas.
            GetComponent<RectTransform>().anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }
    }
}
