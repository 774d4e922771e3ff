/*
 * A player entering is offered an unlock prompt if their inventory holds an item keyed key, or a
 * cannot-open message otherwise. Accepting the prompt removes the key, advances and re-equips the
 * item slot, and sets triggered, after which entering and exiting do nothing.
 */
using UnityEngine;
using System.Linq;

public class UnlockDoorTrigger : TriggerObject {
    
    private PlayerControl playerTouching;

	public void OnTriggerEnter2D(Collider2D col)
	{
		foreach (TriggerObject other in triggers)
		{
			if (!other.triggered)
				return;
		}  //~ Pre-Trigger-Batch
        if (triggered)
            return;
        // playerTouching is overwritten by every collider that enters or exits, and a collider
        // without PlayerControl leaves it null.
        playerTouching = col.GetComponent<PlayerControl>();
        if (playerTouching == null)
            return;
        ItemSlot itemSlot = playerTouching.GetComponent<ItemSlot>();
        if (itemSlot.inventory.Items.Any((item) => item.key == "key"))
            playerTouching.TouchListener(new UnlockDoorInteractable(transform, this),this);
        else
            playerTouching.TouchListener(new UnlockDoorDisabled(transform),this);
    }

	public void OnTriggerExit2D(Collider2D col)
	{
        if (triggered)
            return;
        playerTouching = col.GetComponent<PlayerControl>();
		if (playerTouching != null) {
            playerTouching.DetatchListener(this);
        }
	}

    public void Activate(PlayerControl control) {
        ItemSlot itemSlot = control.GetComponent<ItemSlot>();
        itemSlot.inventory.Items.Remove("key");
        itemSlot.ToNextItem();
        itemSlot.EquipWeapon();
        triggered = true;
    }
}

/// <summary>
/// The prompt handed to the player; activating it forwards to the door trigger, which takes the key
/// from the activating player.
/// </summary>
public class UnlockDoorInteractable : Iinteractable, IShowingText {
    Transform transform;
    UnlockDoorTrigger door;
    public UnlockDoorInteractable(Transform _transform, UnlockDoorTrigger _door) {
        transform = _transform;
        door = _door;
    }

    public string DisplayText() {
        return LangDB.dictionary["openDoor"];
    }

    public Transform GetTransform() {
        return transform;
    }

    public void Activate(PlayerControl control) {
        door.Activate(control);
    }
}

/// <summary>
/// A message-only prompt with no Activate, shown when the player has no key.
/// </summary>
public class UnlockDoorDisabled : IShowingText {
    Transform transform;
    public UnlockDoorDisabled(Transform _transform) {
        transform = _transform;
    }
    public string DisplayText() {
        return LangDB.dictionary["cannotOpenDoor"];
    }

    public Transform GetTransform() {
        return transform;
    }
}
