/*
 * Shakes this object for 1.5 seconds and sets triggered when the shake ends. Reset is overridden
 * to do nothing.
 */
using UnityEngine;

public class ShakeEvent : EventObject {
	
    public override void TriggerEvent () {
        alreadyHappened = true;
        iTween.ShakePosition(gameObject, Vector3.one, 1.5f);
        Invoke("OnTweenEnd", 1.5f);
	}

    public override void Reset() {}

    private void OnTweenEnd() {
        triggered = true;
    }
}
