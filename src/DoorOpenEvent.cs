/*
 * Opens the doors of the enclosing room and supplies the ancestor search that DoorLockEvent also
 * uses. The first call caches the room; a later call runs GetDoor on every joint, hides the
 * connected ones with sound, and then marks the event done.
 */
using UnityEngine;

public class DoorOpenEvent : EventObject {

    RoomComponent room;

    public override void TriggerEvent()
    {
        if (alreadyHappened) return;

        if (room == null)
        {
            room = FindParentWithType<RoomComponent>(gameObject);
            if (room == null)
            {
                Debug.LogError("Cannot find room.");
            }
        }
        else
        {
            if (room.jointOnRoom.Count == 0) return;

            foreach (var joint in room.jointOnRoom)
            {
                joint.GetDoor();
                if(joint.isConnected)
                    joint.HideWithSound();
            }

            alreadyHappened = true;
            triggered = true;
        }
    }

    // https://gamedev.stackexchange.com/questions/159884/how-to-check-types-of-parent-objects-when-objects-have-no-specific-parents-and
    public static T FindParentWithType<T>(GameObject child) where T : MonoBehaviour
    {
        var currentTransform = child.transform;
        // The search starts at the parent, so a RoomComponent on the child itself is never
        // returned; null means no ancestor has one.
        while (currentTransform.parent != null)
        {
            if (currentTransform.parent.GetComponent<T>() != null)
            {
                return currentTransform.parent.GetComponent<T>();
            }

            currentTransform = currentTransform.parent.transform;
        }

        return null;
    }

}
