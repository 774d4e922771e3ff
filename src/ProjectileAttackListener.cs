/*
 * Attack listener for projectiles and effects: it carries the owner's Stats, passes them on to
 * spawned children, and reports hits on trigger enter and on every physics step of overlap,
 * letting a Projectile on the same object react.
 */
using UnityEngine;

public class ProjectileAttackListener : AttackListener {
	void OnEnable () {
        ResetGuid();
    }
	
    public void SetProjectile(Stats newStats)
    {
        stat = newStats;
        // Knockback pushes away from the projectile itself.
        knockBackPosition = transform;
    }

    public void SetChildProjectile(ProjectileAttackListener other)
    {
        other.SetProjectile(stat);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        TriggerListener(col);
    }

    void OnTriggerStay2D(Collider2D col)
    {
        TriggerListener(col);
    }

    protected override void AfterAttack(Attack attack, IHittable other)
    {
        Projectile data = GetComponent<Projectile>();
        if (data != null)
        {
            GetComponent<Projectile>().AfterAttack(other);
        }
    }
}
