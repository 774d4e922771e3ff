/*
 * Advances to the next floor only once. Before advancing, it unlocks nogold when fewer than 10
 * gold were gathered on a non-zero floor, then zeroes the gathered-gold count.
 */
using UnityEngine;

public class ToNextFloorEvent : EventObject {

    public override void TriggerEvent() {
        if (alreadyHappened)
            return;
        triggered = true;
        alreadyHappened = true;
        if (PlayerStatus.instance.progress.goldGathered < 10 && FloorManager.instance.FloorNum != 0)
            Achievement.SetAchivement("nogold");
        PlayerStatus.instance.progress.goldGathered = 0;
        FloorManager.instance.ToNextFloor();
    }
}
