using UnityEngine;
using DG.Tweening;

/// <summary>
/// A place on a room's edge where a door to the next room can open. The door is the joint's own
/// object; it sinks 4 units along local z to get out of the way, as the zone doors do.
/// </summary>
public class JointMarker : EdgePoint {
    // Clockwise, so each step turns a door a further 90 degrees.
    public enum Direction { Up, Right, Down, Left }

    public bool isConnected;
    public bool wayIn = true;
    public bool wayOut = true;
    public GameObject wayToRoom;

    GameObject door;
    float doorZ;
    bool hidden;

    public Point locationOnRoom {
        get { return new Point(X, Y); }
        set {
            X = value.x;
            Y = value.y;
        }
    }

    public static Direction GetDirectionFromRealPosition(Vector3 localPos, int roomWidth, int roomHeight) {
        // Cells are centred on multiples of 4, so the room's edges lie at -2 and size * 4 - 2.
        // The nearest edge wins.
        float up = Mathf.Abs(localPos.y - (roomHeight * 4 - 2));
        float right = Mathf.Abs(localPos.x - (roomWidth * 4 - 2));
        float down = Mathf.Abs(localPos.y + 2);
        float left = Mathf.Abs(localPos.x + 2);
        if (up <= right && up <= down && up <= left) return Direction.Up;
        if (right <= down && right <= left) return Direction.Right;
        return down <= left ? Direction.Down : Direction.Left;
    }

    public JointMarkerData GetData() {
        RoomData data = room.roomData;
        return new JointMarkerData {
            jointMarker = this,
            locationOnRoom = locationOnRoom,
            direction = GetDirectionFromRealPosition(transform.localPosition, data.roomWidth, data.roomHeight),
            isConnected = isConnected,
            wayIn = wayIn,
            wayOut = wayOut
        };
    }

    public GameObject GetDoor() {
        if (door == null) {
            door = gameObject;
            doorZ = door.transform.localPosition.z;
        }
        return door;
    }

    public void Emerge() {
        if (!hidden) return;
        hidden = false;
        GetDoor().SetActive(true);
        door.transform.DOKill();
        door.transform.DOLocalMoveZ(doorZ, 0.5f);
    }

    public void Hide() {
        hidden = true;
        GetDoor().transform.DOKill();
        Vector3 pos = door.transform.localPosition;
        door.transform.localPosition = new Vector3(pos.x, pos.y, doorZ + 4);
        door.SetActive(false);
    }

    public void HideWithSound() {
        if (hidden) return;
        hidden = true;
        AudioSource source = GetDoor().GetComponentInChildren<AudioSource>();
        if (source != null)
            source.Play();
        door.transform.DOKill();
        door.transform.DOLocalMoveZ(doorZ + 4, 1f).OnComplete(() => door.SetActive(false));
    }
}
