/*
 * Performs an instant box-shaped scan along the object's up axis, hits what it crosses up to a
 * solid Map collider, and then draws a fading line for the scanned length. SetHitScan is the entry
 * point: it takes the shooter's Stats, runs Scan and starts the trail coroutine, which deactivates
 * the object when it ends.
 */
using UnityEngine;
using System.Collections;

public class HitScanAttackListener : AttackListener {
    public float maxDistance = 20f;
    public float width;
    public float trailTime = 2f;
    float length;
    Vector2 effectPos;
    public float startSize = 1f;
    public float endSize = 1.5f;
    public Color startColor;
    public void SetHitScan(Stats newStat)
    {
        stat = newStat;
        // Knockback is measured from the shooter rather than from this object.
        knockBackPosition = stat.transform;

        length = Scan();
        
        StartCoroutine(BulletTrail());
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, transform.up * 10);
    }

    float Scan()
    {
        // The box has sides of width / 2 and is not rotated; each hit is handled in the order of
        // the returned array.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(transform.position, Vector2.one * width * 0.5f, 0, transform.up, maxDistance);
        foreach (var hit in hits)
        {
            Collider2D col = hit.collider;
            // Only a non-trigger collider on the Map layer ends the scan. Every hit before it,
            // including Map triggers, goes to TriggerListener, with effectPos set to that hit
            // point so GetEffectPosition places the effect there.
            if (col.gameObject.layer == LayerMask.NameToLayer("Map") && !col.isTrigger)
            {
                return Mathf.Min(hit.distance, maxDistance);
            }
            else
            {
                effectPos = hit.point;
                TriggerListener(col);
            }
        }
        return maxDistance;
    }

    protected override Vector3 GetEffectPosition(Collider2D target)
    {
        Vector3 result = effectPos;
        result.z = -1;
        return result;
    }
    IEnumerator BulletTrail()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        line.SetPosition(1, Vector3.up * length);
        float targetTime = Time.time + trailTime;
        while (Time.time < targetTime)
        {
            // fade falls from 1 to 0 over trailTime; with trailTime 2 and default sizes, half a
            // second in gives fade 0.75, alpha at 75% of startColor and width Lerp(1.5, 1, 0.75) =
            // 1.125.
            float fade = (targetTime - Time.time) / trailTime;
            Color color = startColor;
            color.a = startColor.a * fade;
            line.startColor = color;
            line.endColor = color;
            float size = Mathf.Lerp(endSize, startSize, fade);
            line.startWidth = size;
            line.endWidth = size;
            // The texture repeats once per 10 units of line length.
            line.material.mainTextureScale = new Vector2(length / 10, 1);
            yield return null;
        }
        gameObject.SetActive(false);
        yield break;
    }
}
