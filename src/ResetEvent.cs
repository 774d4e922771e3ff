/*
 * When fired, marks itself done and calls Reset on each listed trigger.
 */
using UnityEngine;

public class ResetEvent : EventObject {

    public TriggerObject[] toReset;

	public override void TriggerEvent () {
        alreadyHappened = true;
        triggered = true;
        foreach (TriggerObject t in toReset)
            t.Reset();
	}
}
