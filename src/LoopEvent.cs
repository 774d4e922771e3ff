/*
 * Once triggered, fires every listed EventObject at once and then again every period seconds,
 * calling TriggerEvent and then Reset on each. Until then it defers to the base Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoopEvent : EventObject
{
    public List<EventObject> invoked = new List<EventObject>();
    public float period;
    public bool limited;
    public int maxCount = 1;

    bool started;
    float time;
    int count;

    public override void Reset()
    {
        base.Reset();
        started = false;
        time = 0f;
        count = 0;
    }

    public override void Update()
    {
        if (period <= 0f)
        {
            throw new System.InvalidCastException("Given period value is invalid.");
        }
        if (limited && maxCount <= 0)
        {
            throw new System.InvalidCastException("Given maxCount value is invalid.");
        }
        if (invoked.Count == 0) return;

        if (!started) base.Update();
        else
        {
            // With limited set, maxCount counts only the repeats: maxCount 3 gives the first
            // firing plus three more. Unlimited loops never raise count.
            if (count >= maxCount) return;

            if (time < period)
            {
                time += Time.deltaTime;
            }
            else
            {
                if (limited) count++;
                // Leftover time is dropped, and firing comes on the frame after time reaches
                // period: with period 1 and 0.3 second frames, time goes 0.3, 0.6, 0.9, 1.2 and
                // fires on the fifth frame.
                time = 0f;
                foreach (var target in invoked)
                {
                    target.TriggerEvent();
                    target.Reset();
                }
            }
        }
    }


    public override void TriggerEvent()
    {
        if (alreadyHappened) return;
        if (invoked == null) return;

        alreadyHappened = true;
        triggered = true;
        started = true;
        time = 0f;

        foreach (var target in invoked)
        {
            target.TriggerEvent();
            target.Reset();
        }
    }
}
