using UnityEngine;

/// <summary>
/// Offers itself as a next-floor prompt to a player who touches its collider. Activating the prompt
/// sets triggered, and leaving the collider withdraws it.
/// </summary>
public class ToNextFloorTrigger : TriggerObject, Iinteractable, IShowingText {
    
    void OnTriggerEnter2D(Collider2D col) {
        PlayerControl control = col.GetComponent<PlayerControl>();
        if (control != null)
            control.TouchListener(this, this);
    }

    void OnTriggerExit2D(Collider2D col) {
        PlayerControl control = col.GetComponent<PlayerControl>();
        if (control != null)
            control.DetatchListener(this);
    }


    public void Activate(PlayerControl control) {
        triggered = true;
    }

    public string DisplayText() {
        return LangDB.dictionary["toNextFloor"];
    }

    public Transform GetTransform() {
        return transform;
    }
}
