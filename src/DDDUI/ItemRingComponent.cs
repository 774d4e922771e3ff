/*
 * One icon slot of the item ring: it shows an item's icon and keeps that icon upright while the
 * ring turns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class ItemRingComponent : MonoBehaviour
    {
        Image child;
        public void SetItemImage(Item item)
        {
            if (child == null) child = GetComponentInChildren<Image>();
            child.sprite = PlayerHUD.GetImage(item);
        }

        private void Update()
        {
            child.transform.rotation = Quaternion.identity;
        }
    }
}
