/*
 * Projectile that steers toward its target after each move, easing its heading with
 * SmoothDampAngle.
 */
using UnityEngine;

public class ProjectileTargetSeeking : Projectile, ITargetSeeker
{
    [HideInInspector]
    public Transform target;
    public float smoothTime = 0.6f;
    /// <summary>
    /// Keeps SmoothDampAngle's state between steps.
    /// </summary>
    float angularVelocity;
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (active && target != null)
            transform.rotation = Quaternion.Euler(0, 0, GetTurnedDirection());
    }

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    float GetTurnedDirection()
    {
        Vector3 deltaVec = target.position - transform.position;
        // Angle at which local up points at the target; a target straight to the right gives -90.
        float nextDirectionWithoutSmooth = -Mathf.Atan2(deltaVec.x, deltaVec.y) * Mathf.Rad2Deg;
        float nextDirection = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.z, nextDirectionWithoutSmooth, ref angularVelocity, smoothTime);

        return nextDirection;
    }
}
