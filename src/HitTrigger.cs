/*
 * Set by the first valid hit once prerequisites are set, or by any collision when
 * triggeredByCollision is on. Each attack id is remembered so that the same attack cannot count
 * again before its expiry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HitTrigger : TriggerObject, IHittable, IHitStopMultiplier {
	public bool onlyByPlayer = false;
	public float hitStopMultiply = 1f;
	public bool triggeredByCollision = false;
    /// <summary>
    /// 들어온 공격의 발생 id, 그 발생 id가 언제까지 유효한지에 대한 시점.
    /// 만약 무한대면 영원히 유효한 것임.
    /// </summary>
    private Dictionary<Guid, float> expiredIDs = new Dictionary<Guid, float>(); 

    /// <summary>
    /// Rejects a hit while prerequisites are unset, while already triggered, while the attack id is
    /// still within its stored expiry, or when the attacker is not tagged Player and onlyByPlayer
    /// is set.
    /// </summary>
    public AttackListener.AttackResultType ValidateAttack(AttackData adata, Guid attackId){
        foreach (TriggerObject other in triggers){
            if (!other.triggered)
				return AttackListener.AttackResultType.Invalid;
        }  //~ Pre-Trigger-Batch

        if(expiredIDs.ContainsKey(attackId) && Time.time < expiredIDs[attackId] || triggered) 
            return AttackListener.AttackResultType.Invalid;

        if (onlyByPlayer && adata.attacker.gameObject.tag != "Player")
            return AttackListener.AttackResultType.Invalid;

        // Repeating attacks expire after 1 / repeatPerSecond; at 4 per second, the same id is
        // accepted again 0.25 s later. One-shot ids never expire.
        if (adata.repeat) {
            if (expiredIDs.ContainsKey(attackId))
                expiredIDs[attackId] = Time.time + 1f / adata.repeatPerSecond;
            else
                expiredIDs.Add(attackId, Time.time + 1f / adata.repeatPerSecond);
        }
        else
            expiredIDs.Add(attackId, float.PositiveInfinity);

        triggered = true;
        return AttackListener.AttackResultType.Valid;
	}

	public override void Reset()
	{
		base.Reset ();
		expiredIDs = new Dictionary<Guid, float> ();
	}

    public float hitStopMultiplier
    {
        get { return hitStopMultiply; }
    }

    void OnCollisionEnter2D(Collision2D other) {
        if(triggeredByCollision)
            triggered = true;
    }
}
