/*
 * Objects that accept a Unity Transform as their target through SetTarget.
 */
using UnityEngine;

public interface ITargetSeeker
{
    void SetTarget(Transform target);
}
