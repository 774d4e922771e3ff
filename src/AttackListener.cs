using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a touch on a hittable collider into an attack of the AttackDB row attackName, made with
/// stat's current stats. Each activation is one attack id; a target is hit once per id, or once
/// every 1 / repeatPerSecond seconds when repeat is set.
/// </summary>
public class AttackListener : MonoBehaviour
{
    public enum AttackResultType { Invalid, Blocked, Valid }

    public string attackName;
    public bool repeat;
    public float repeatPerSecond = 1f;

    protected Stats stat;
    protected Transform knockBackPosition;

    Guid attackId = Guid.NewGuid();
    Dictionary<IHittable, float> nextHitTime = new Dictionary<IHittable, float>();

    void OnEnable()
    {
        ResetGuid();
    }

    protected void ResetGuid()
    {
        attackId = Guid.NewGuid();
        nextHitTime.Clear();
    }

    protected void TriggerListener(Collider2D col)
    {
        IHittable target = col.GetComponent<IHittable>();
        if (stat == null || target == null)
            return;

        float next;
        if (nextHitTime.TryGetValue(target, out next) && Time.time < next)
            return;

        Attack attack = AttackDB.dictionary[attackName];
        AttackData adata = MakeAttackData(attack);
        AttackResultType result = target.ValidateAttack(adata, attackId);
        if (result == AttackResultType.Invalid)
            return;

        nextHitTime[target] = repeat ? Time.time + 1f / repeatPerSecond : float.PositiveInfinity;

        if (result == AttackResultType.Valid)
        {
            if (!string.IsNullOrEmpty(attack.effect))
            {
                GameObject effect = EffectSpawner.instance.GetEffect(attack.effect);
                effect.transform.position = GetEffectPosition(col);
                effect.SetActive(true);
            }

            // The attacker stops with the hit too, longer or shorter on targets that say so.
            IHitStopMultiplier multiplier = target as IHitStopMultiplier;
            if (stat.Actor != null)
                stat.Actor.SetHitStop(adata.hitStop * (multiplier != null ? multiplier.hitStopMultiplier : 1f));
        }
        AfterAttack(attack, target);
    }

    AttackData MakeAttackData(Attack attack)
    {
        StatStruct current = stat.currentStats;
        AttackData adata = new AttackData();
        adata.attacker = stat;
        adata.attackPosition = knockBackPosition != null ? knockBackPosition.position : transform.position;
        adata.attackDirection = transform.up;
        adata.damageMultiplier = attack.damageMultiplier;
        adata.elementalMultiplier = attack.elementalMultiplier;
        adata.damage = current.damage;
        adata.fireDamage = current.fireDamage;
        adata.iceDamage = current.iceDamage;
        adata.lightningDamage = current.lightningDamage;
        adata.stun = current.stunDealing * attack.stunMultiplier;
        adata.shakeTime = attack.shakeTime;
        adata.hitStop = attack.hitstop;
        adata.knockBack = attack.knockBack;
        adata.ignoreDefense = attack.ignoreDefense;
        adata.repeat = repeat;
        adata.repeatPerSecond = repeatPerSecond;
        return adata;
    }

    protected virtual Vector3 GetEffectPosition(Collider2D target)
    {
        return target.transform.position;
    }

    // Hook for a landed (or blocked) attack; projectiles stick to what they hit.
    protected virtual void AfterAttack(Attack attack, IHittable other)
    {
    }
}
