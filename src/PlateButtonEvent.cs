/*
 * A pressure-plate button event. TriggerEvent marks it as happened and starts Activate, which
 * tweens the button to local (0,0,1) over one second and sets triggered. In Always mode it tweens
 * straight back to the origin and clears triggered unless every linked trigger is set. Once mode
 * stays pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlateButtonEvent : EventObject {
    public GameObject button;
    public enum EventType { Always, Once }
    public EventType eventType;

    public override void TriggerEvent () {
        alreadyHappened = true;
        StartCoroutine (Activate ());
    }

    IEnumerator Activate () {
        switch (eventType) {
            case EventType.Always:
                iTween.MoveTo (button, iTween.Hash ("position", Vector3.forward, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));
                triggered = true;
                if (!CheckTrigger ()) {
                    iTween.MoveTo (button, iTween.Hash ("position", Vector3.zero, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
                    triggered = false;
                }

                yield return null;
                break;
            case EventType.Once:
                iTween.MoveTo (button, iTween.Hash ("position", Vector3.forward, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));
                triggered = true;

                yield return null;
                break;
        }
    }

    protected bool CheckTrigger () {
        // An empty trigger list counts as not satisfied, so an Always button with no triggers
        // always springs back.
        if (triggers.Count == 0)
            return false;
        foreach (var trigger in triggers) {
            if (!trigger.triggered)
                return false;
        }

        return true;
    }

}
