/*
 * Describes one room prefab: its child edge points, its joint list, its RoomData size and a
 * boundary rectangle used by ToString. Calculate turns each EdgePoint's local position into grid
 * coordinates, links the points and the RoomData back to this room, refreshes the joint list and
 * derives the room size. OpenJoint replaces a joint with a locked door at the same list slot and
 * room location.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomComponent : MonoBehaviour {
	public List<JointMarker> jointOnRoom;

	public RoomData roomData;

	public Rectangle boundary;

	public bool Automatic = false;

	public RoomComponent () {
		this.boundary = new Rectangle ();
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.yellow;
		// Each grid cell spans 4 world units, and the box's lower-left corner sits 2 units below
		// and left of the transform.
		Vector3 offset = new Vector3 (roomData.roomWidth * 2 - 2, roomData.roomHeight * 2 - 2);
		Gizmos.DrawWireCube (offset + this.transform.position, new Vector2 (roomData.roomWidth * 4, roomData.roomHeight * 4));
	}

	public void Calculate(){
		EdgePoint[] edges = GetComponentsInChildren<EdgePoint> ();
		var joints = from e in edges where e is JointMarker select e as JointMarker;

		foreach (EdgePoint p in edges) {
			// Shifts by 2 and halves into half-cell units. For example, local (4, -2) gives (3,
			// 0).
			Vector3 idealLocation = (p.transform.localPosition + (Vector3)Vector2.one * 2) * 0.5f;
			int roundX = Mathf.RoundToInt (idealLocation.x);
			int roundY = Mathf.RoundToInt (idealLocation.y);
			// An odd x marks a bottom or top edge, and the example gives X = 1, Y = 0. C# % keeps
			// the sign, so negative odd values match neither branch. Points with both values even
			// keep their earlier X and Y.
			if (roundX % 2 == 1) {
				p.Y = roundY == 0 ? 0 : (roundY / 2 - 1);
				p.X = (roundX - 1) / 2;
			} else if (roundY % 2 == 1) {
				p.X = roundX == 0 ? 0 : (roundX / 2 - 1);
				p.Y = (roundY - 1) / 2;
			}
			p.room = this;
		}

		roomData.room = this;
		roomData.realRoom = this.gameObject;


		// Clear then AddRange keeps the same list instance while replacing its contents.
		jointOnRoom.Clear ();
		jointOnRoom.AddRange(joints);

		Automatic = false;
		// Size is the largest index plus one. Max throws when the room has no EdgePoint children.
		roomData.roomHeight = (from m in edges select m.Y).Max () + 1;
		roomData.roomWidth = (from m in edges select m.X).Max () + 1;
	}

	public override string ToString ()
	{
		return "Room/ BL : (" + this.boundary.Left.ToString () + ", " + this.boundary.Bottom.ToString () + "), TR : (" + this.boundary.Right.ToString () + ", " + this.boundary.Top.ToString () + ")";
	}

	public void OpenJoint(int jointIndex)
	{
		// An index outside the list throws before anything is spawned.
		var joint = jointOnRoom[jointIndex];
		var toSpawn = Resources.Load ("Rooms/locked_door") as GameObject;
		var direction = JointMarker.GetDirectionFromRealPosition (joint.transform.localPosition, roomData.roomWidth, roomData.roomHeight);
		var door = Instantiate (toSpawn);
		door.transform.position = joint.transform.position;
		// The door turns -90 degrees about z for each step of the direction's enum value.
		door.transform.rotation = Quaternion.Euler (Vector3.back * 90 * (int)direction);

		var lockedJoint = door.AddComponent<JointMarker> ();
		lockedJoint.isConnected = true;
		lockedJoint.room = this;
		lockedJoint.locationOnRoom = joint.locationOnRoom;
		door.transform.parent = this.transform;
		lockedJoint.GetDoor ();
		lockedJoint.Hide ();

		// Inserting before removing leaves the door at jointIndex, so the indices of the other
		// joints do not shift.
		this.jointOnRoom.Insert (jointIndex, lockedJoint);
		this.jointOnRoom.Remove (joint);
		Destroy (joint.gameObject);

		// Destroy is deferred to the end of the frame, so the old joint's wayToRoom can still be
		// read here.
		if (joint.wayToRoom) {
			joint.wayToRoom.SetActive (true);
		}
	}
}
