/*
 * A lever that opens the ZoneDoor sharing its zoneIndex. On Start it disables itself if zoneIndex
 * is unset or another active lever has the same index. Otherwise it activates the door and can
 * move snapToTarget onto it.
 */
using UnityEngine;
using System.Linq;

public class ZoneOpenEvent : EventObject {

    public int zoneIndex = -1;
    public Transform snapToTarget;

    private ZoneDoor target;

    void Start() {
        ignoreGamePause = true;
        if (zoneIndex == -1) {
            Debug.Log("Initialize failed");
            gameObject.SetActive(false);
            return;
        }
        if(FindObjectsOfType<ZoneOpenEvent>().Any((other) => other.zoneIndex == zoneIndex && other != this)) {
            Debug.Log("Other Lever detected");
            gameObject.SetActive(false);
            return;
        }
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so a hidden door can still
        // be found; First throws if no door has the index.
        target = Resources.FindObjectsOfTypeAll<ZoneDoor>().First((z) => z.zoneIndex == zoneIndex);
        target.gameObject.SetActive(true);
        if(snapToTarget != null)
            snapToTarget.position = target.transform.position;
    }

    public override void TriggerEvent() {
        target.OpenDoor();
        triggered = true;
        alreadyHappened = true;
    }
}
