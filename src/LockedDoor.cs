/*
 * Teleports a player to a random point inside the axis-aligned bounds of the doorTo collider, with
 * z forced to 0.
 */
using UnityEngine;

public class LockedDoor : MonoBehaviour {
	
    public Collider2D doorTo;

    public void MovePlayer(PlayerControl control) {
        Transform target = control.gameObject.transform;
        Vector3 min = doorTo.bounds.min;
        Vector3 max = doorTo.bounds.max;
        float x = Random.Range(min.x, max.x);
        float y = Random.Range(min.y, max.y);
        target.position = new Vector3(x, y, 0);
    }
}
