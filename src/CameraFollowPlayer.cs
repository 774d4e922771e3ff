/*
 * Steers the camera toward the average position of active players plus delta. Its velocity grows
 * only while the planar gap exceeds maxDist and is damped every frame. SetCameraPosition instead
 * snaps straight to the plain average, with no delta.
 */
using UnityEngine;

public class CameraFollowPlayer : MonoBehaviour {

	public float maxDist;
	public Vector3 delta;
	Vector2 currentVelocity;

	public float accelerate = 1;
	public float drag = 1;

	void Update()
	{
		int count = PlayerStatus.instance.activePlayerCount;
		if (count == 0) {
			return;
		}
		Vector3 sum = Vector3.zero;
		foreach (var stat in PlayerStatus.instance.activePlayers) {
			sum += stat.transform.position;
		}
		Vector3 avg = sum * (1.0f / count) + delta;

		// The Vector2 conversion drops z, so only the planar gap drives acceleration.
		Vector2 v = avg - transform.position;
		float mag = v.magnitude;
		if (mag > maxDist) {
			float diff = mag - maxDist;
			// The push grows with the excess distance, and the deltaTime * 60 factor keeps it
			// frame-rate independent.
			currentVelocity += diff * v.normalized * accelerate * (Time.deltaTime * 60);
		}

		// Pow(drag, deltaTime) also makes damping frame-rate independent: a drag of 0.5 halves the
		// velocity over each second.
		currentVelocity *= Mathf.Pow (drag, Time.deltaTime);
		// The cap limits movement to 2 units per sixtieth of a second, which is 120 units per
		// second.
		if (currentVelocity.magnitude > 2) {
			currentVelocity = currentVelocity.normalized * 2;
		}
		transform.position += (Vector3)currentVelocity * (Time.deltaTime * 60);
	}

	void OnDisable()
	{
		currentVelocity = Vector2.zero;
	}

	public void SetCameraPosition()
	{
		int count = PlayerStatus.instance.activePlayerCount;
		if (count == 0) {
			return;
		}
		Vector3 sum = Vector3.zero;
		foreach (var stat in PlayerStatus.instance.activePlayers) {
			sum += stat.transform.position;
		}
		sum *= 1.0f / count;
		transform.position = sum;
	}
}
