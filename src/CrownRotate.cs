/*
 * Spins the object about its Z axis at rotateRate degrees per second, keeping the Z angle wrapped
 * into the -180 to 180 range.
 */
using UnityEngine;

public class CrownRotate : MonoBehaviour
{
    public float rotateRate;

    void Update()
    {
        Vector3 angles = transform.rotation.eulerAngles;
        angles.z = Mathf.DeltaAngle(0f, angles.z + rotateRate * Time.deltaTime);
        transform.rotation = Quaternion.Euler(angles);
    }
}
