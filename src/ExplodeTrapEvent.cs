/*
 * Detonates once: places a "kaboom" effect from EffectSpawner at this object and, when the effect
 * has a ProjectileAttackListener, hands it the Stats read in Start.
 */
using UnityEngine;

public class ExplodeTrapEvent : EventObject {

    Stats stat;

    public void Start()
    {
        stat = GetComponent<Stats>();
    }

    public override void TriggerEvent()
    {
        if (alreadyHappened) return;

        GameObject go = EffectSpawner.instance.GetEffect("kaboom");
        go.transform.position = transform.position;
        go.SetActive(true);

        if (go.GetComponent<ProjectileAttackListener>() != null)
        {
            var proj = go.GetComponent<ProjectileAttackListener>();
            proj.SetProjectile(stat);
        }

        triggered = true;
        alreadyHappened = true;
    }



}
