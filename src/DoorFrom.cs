/*
 * Registers itself with any player that enters its trigger, both as the thing to interact with and
 * as the source of the prompt text. Activation is handed to the LockedDoor above it.
 */
using UnityEngine;

public class DoorFrom : MonoBehaviour, Iinteractable, IShowingText {
    private void OnTriggerEnter2D(Collider2D col) {
        PlayerControl player = col.GetComponent<PlayerControl>();
        if (player != null) {
            player.TouchListener(this, this);
        }
    }

    private void OnTriggerExit2D(Collider2D col) {
        PlayerControl player = col.GetComponent<PlayerControl>();
        if (player != null) {
            player.DetatchListener(this);
        }
    }

    public string DisplayText() {
        return LangDB.dictionary["doorInto"];
    }

    public Transform GetTransform() {
        return transform;
    }

    public void Activate(PlayerControl control) {
        GetComponentInParent<LockedDoor>().MovePlayer(control);
    }
}
