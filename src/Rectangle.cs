using System;

/// <summary>
/// Cells from BottomLeft to TopRight, both corners included; Right and Top are the edges past the last cell.
/// </summary>
[Serializable]
public struct Rectangle {
    public Point BottomLeft;
    public Point TopRight;

    public Rectangle(Point bottomLeft, Point topRight) {
        BottomLeft = bottomLeft;
        TopRight = topRight;
    }

    public int Left { get { return BottomLeft.x; } }
    public int Bottom { get { return BottomLeft.y; } }
    public int Right { get { return TopRight.x + 1; } }
    public int Top { get { return TopRight.y + 1; } }

    public bool isSameRect(Rectangle other) {
        return BottomLeft == other.BottomLeft && TopRight == other.TopRight;
    }
}
