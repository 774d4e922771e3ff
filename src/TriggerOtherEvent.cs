/*
 * Firing forces another trigger on, and resetting resets both this event and that trigger.
 */
using UnityEngine;

public class TriggerOtherEvent : EventObject {

	public TriggerObject otherTrigger;

	public override void TriggerEvent () {
		otherTrigger.triggered = true;
		alreadyHappened = true;
		triggered = true;
	}

	public override void Reset () {
		base.Reset ();
		otherTrigger.Reset ();
	}
}
