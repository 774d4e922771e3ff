using UnityEngine;

/// <summary>
/// Marks a cell on a room's edge. RoomComponent.Calculate sets X and Y from the local position
/// and takes the room's size from them.
/// </summary>
public class EdgePoint : MonoBehaviour {
    public int X;
    public int Y;
    public RoomComponent room;
}
