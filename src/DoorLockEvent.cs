/*
 * Locks the room around this object by calling GetDoor and Emerge on each joint of the nearest
 * ancestor RoomComponent.
 */
using UnityEngine;

public class DoorLockEvent : EventObject {

    RoomComponent room;

    public override void TriggerEvent()
    {
        if (alreadyHappened) return;

        // A call that finds the room only caches it; locking happens on a later call.
        if (room == null)
        {
            room = DoorOpenEvent.FindParentWithType<RoomComponent>(gameObject);
            if (room == null)
            {
                Debug.LogError("Cannot find room.");
            }
        }
        else
        {
            if (room.jointOnRoom.Count == 0) return;
            Lock();

            alreadyHappened = true;
            triggered = true;
        }
    }

    void Lock()
    {
        foreach (var joint in room.jointOnRoom)
        {
            joint.GetDoor();
            joint.Emerge();
        }
    }
}
