using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A room as the dungeon generator sees it. The prefab sets id, size and the has* flags;
/// the generator fills the rest.
/// </summary>
[Serializable]
public struct RoomData {
    public int id;
    public int roomWidth;
    public int roomHeight;
    public bool hasStartingPoint;
    public bool hasStairs;
    public bool hasShop;

    public Rectangle boundary;
    public List<JointMarkerData> markerDatas;
    public string realRoomPath;
    public int zoneIndex;

    public RoomComponent room;
    public GameObject realRoom;

    // Moving the room moves its boundary: the bottom-left cell goes to the given point.
    public Point translation {
        get { return boundary.BottomLeft; }
        set { boundary = new Rectangle(value, value + new Point(roomWidth - 1, roomHeight - 1)); }
    }
}
