/*
 * A player's loadout: up to two weapons in a queue whose head is the current weapon, one accessory
 * and a potion count. Clone rebuilds each weapon and the accessory from key and level, so copies
 * share no item objects.
 */
using UnityEngine;

public class Inventory {
    public ItemSlot<Weapon> Items = new ItemSlot<Weapon> (2);
    public Weapon currentWeapon => Items.Peek ();

    public Accessory currentAccessory;

    public int potionCount = 0;

    public Inventory Clone {
        get {
            var answer = new Inventory ();
            if (currentAccessory != null)
                answer.currentAccessory = new Accessory (currentAccessory.key);
            answer.potionCount = potionCount;
            answer.Items = new ItemSlot<Weapon> (Items.MaxCapacity);
            foreach (var weapon in Items) {
                answer.Items.AddItem (new Weapon (weapon.key, weapon.weaponLevel));
            }
            return answer;
        }
    }
}
