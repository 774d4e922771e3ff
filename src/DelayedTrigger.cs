/*
 * Once every prerequisite trigger is set, counts delay seconds of frame time and then sets
 * triggered. Reset clears the timer and the start flag so the wait can run again.
 */
using UnityEngine;
using System;

public class DelayedTrigger : TriggerObject {

    public float delay;

    private bool started;
    private float time;
    public void Update() {
        if(delay <= 0)
            throw new InvalidCastException("Given delay value is invalid.");

        // Prerequisites are checked only until the countdown starts, so clearing them later does
        // not stop it.
        if (!started) {
            foreach (TriggerObject other in triggers) {
                if (!other.triggered)
                    return;
            }
            started = true;
        }
        if(time < delay) {
            time += Time.deltaTime;
            return;
        }
        triggered = true;
    }

    public override void Reset()
    {
        base.Reset();
        time = 0;
        started = false;
    }
}
