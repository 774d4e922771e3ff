/*
 * Records a link between two RoomData entries at a grid point. It answers whether the link runs
 * horizontally, which side of a room it lies on, and which room is at the other end. The extension
 * methods query collections of links by room, by pair or by point, and match joints to rooms and
 * directions. Two tests are in use: HasOne compares boundary rectangles, while GetOther compares
 * realRoom objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomConnection {
	RoomData l, r;

	public Point position;

	public RoomConnection (RoomData input1, RoomData input2, Point pos)
	{
		l = input1;
		r = input2;
		position = pos;
	}

	/// <summary>
	/// True when the rooms' vertical ranges overlap and their horizontal ranges do not. For
	/// example, l with x 0..4 and r with x 5..9, with overlapping y, gives true. Vertically
	/// separated rooms give false. Rooms that overlap or touch on both axes throw, because the
	/// comparisons are strict.
	/// </summary>
	public bool IsHorizontal
	{
		get {
			if ((l.boundary.Bottom > r.boundary.Top) || (r.boundary.Bottom > l.boundary.Top)) {
				return false;
			} else if ((l.boundary.Left > r.boundary.Right) || (r.boundary.Left > l.boundary.Right)) {
				return true;
			} else {
				throw new Exception ("Room connection not valid");
			}
		}
	}

	/// <summary>
	/// The checks run in order, so a point above Top returns Up even if it also lies past Right.
	/// Top and Right are inclusive, while Left and Bottom are strict. A point inside the boundary
	/// throws.
	/// </summary>
	public JointMarker.Direction GetDirection (RoomData fromRoom)
	{
		if (position.y >= fromRoom.boundary.Top) {
			return JointMarker.Direction.Up;
		} else if (position.x >= fromRoom.boundary.Right) {
			return JointMarker.Direction.Right;
		} else if (position.x < fromRoom.boundary.Left) {
			return JointMarker.Direction.Left;
		} else if (position.y < fromRoom.boundary.Bottom) {
			return JointMarker.Direction.Down;
		} else {
			throw new Exception ("Room connection not valid");
		}
	}

	public bool HasOne (RoomData one)
	{
		return one.boundary.isSameRect (l.boundary) || one.boundary.isSameRect (r.boundary);
	}

	/// <summary>
	/// Matches by realRoom reference, so a RoomData with the same rectangle but another realRoom
	/// throws.
	/// </summary>
	public RoomData GetOther (RoomData one)
	{
		if (one.realRoom == l.realRoom) {
			return r;
		} else if (one.realRoom == r.realRoom) {
			return l;
		} else {
			throw new Exception ("Pair has nothing like that");
		}
	}
}

public static class RoomConnectionExtension {
	/// <summary>
	/// First throws when no link holds the room. GetOther can also throw when the rectangles match
	/// but the realRoom differs.
	/// </summary>
	public static RoomData FindOther (this IEnumerable<RoomConnection> list, RoomData one)
	{
		return (from connection in list where connection.HasOne (one) select connection.GetOther(one)).First ();
	}

	/// <summary>
	/// The query is lazy and runs again on each enumeration, so it reflects later changes to the
	/// list.
	/// </summary>
	public static IEnumerable<RoomData> FindOthers (this IEnumerable<RoomConnection> list, RoomData one)
	{
		return from connection in list where connection.HasOne (one) select connection.GetOther (one);
	}

	public static int GetConnectedNumber (this IEnumerable<RoomConnection> list, RoomData one)
	{
		// The count is of links that hold the room, not of distinct neighbors.
		return (from connection in list where connection.HasOne (one) select connection).Count ();
	}

	public static RoomConnection GetConnection (this IEnumerable<RoomConnection> list, RoomData one, RoomData other)
	{
		// Keeps links whose rectangles match both rooms. First throws when there is none.
		return (from connection in list where connection.HasOne (one) select connection).Where (connection => connection.HasOne (other)).First ();
	}

	public static RoomConnection GetConnection (this IEnumerable<RoomConnection> list, Point position)
	{
		// Returns null when no link has that position.
		return list.Where (connection => connection.position == position).FirstOrDefault ();
	}

	public static IEnumerable<RoomConnection> GetConnections (this IEnumerable<RoomConnection> list, RoomData one)
	{
		return list.Where (connection => connection.HasOne (one));
	}

	public static RoomData GetRoomWithJoint (this IEnumerable<RoomData> rooms, JointMarkerData joint)
	{
		// First throws when no room owns a marker with the joint's jointMarker.
		return rooms.Where (room => room.markerDatas.Any (marker => marker.jointMarker == joint.jointMarker)).First ();
	}

	public static bool CompareDirection (this JointMarkerData joint1, JointMarkerData joint2)
	{
		return joint1.direction == joint2.direction;
	}

	/// <summary>
	/// True when joint1 faces the reverse of joint2's direction, as reverseDirection defines it.
	/// </summary>
	public static bool CompareReverseDirection (this JointMarkerData joint1, JointMarkerData joint2)
	{
		return joint1.direction == joint2.reverseDirection;
	}
}
