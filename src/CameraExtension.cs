/*
 * Maps a world point to screen pixels, shifts x so the screen center is zero, and scales both axes
 * to a 1920-pixel-wide reference.
 */
using UnityEngine;

public static class CameraExtension {
	public static Vector2 GetCanvasPosition(this Camera cam, Vector3 position)
	{
		var inCam = cam.WorldToScreenPoint (position);
		var ratio = 1920f / Screen.width;
		inCam -= Vector3.right * Screen.width * 0.5f;
		return inCam * ratio;
	}
}
