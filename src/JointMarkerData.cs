using System;

/// <summary>
/// A copy of a joint's state that the dungeon generator can move around the grid.
/// </summary>
[Serializable]
public struct JointMarkerData {
    public JointMarker jointMarker;
    public Point locationOnRoom;
    public Point locationOnDungeon;
    public JointMarker.Direction direction;
    public bool isConnected;
    public bool wayIn;
    public bool wayOut;

    public JointMarker.Direction reverseDirection {
        get { return (JointMarker.Direction)(((int)direction + 2) % 4); }
    }

    // One cell out of the room through this joint.
    public Point Translation {
        get {
            switch (direction) {
                case JointMarker.Direction.Up: return new Point(0, 1);
                case JointMarker.Direction.Right: return new Point(1, 0);
                case JointMarker.Direction.Down: return new Point(0, -1);
                default: return new Point(-1, 0);
            }
        }
    }
}
