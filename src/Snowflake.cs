/*
 * Projectile that grows from zero scale over a randomized time while aiming at its target, then
 * flies straight with its collider switched on.
 */
using UnityEngine;
using DG.Tweening;

public class Snowflake : Projectile, ITargetSeeker {
    [HideInInspector]
    public Transform target;
    public float activateTime = 1f;
    public float activateTimeDelta = 0.2f;

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Undoes the active flag set by the base, so the snowflake stays still until Activate.
        active = false;
        // With the defaults, the delay falls between 0.8 and 1.2 s.
        float actTime = activateTime + UnityEngine.Random.Range(-activateTimeDelta, activateTimeDelta);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", actTime, "easetype", iTween.EaseType.linear));
        GetComponent<Collider2D>().enabled = false;
        Invoke("Activate", actTime);
    }
    void Update()
    {
        // Once active, it stops turning and flies straight.
        if (active)
            return;
        LookAtTarget();
    }

    void Activate()
    {
        active = true;
        GetComponent<Collider2D>().enabled = true;
        LookAtTarget();
    }

    void LookAtTarget()
    {
        if (target == null)
            return;
        Vector2 vec = target.position - transform.position;
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-vec.x, vec.y) * Mathf.Rad2Deg);
    }
}
