/*
 * Straight-flying pooled projectile: while active it moves along its local up axis each physics
 * step. It ends through SelfDestroy when its lifetime runs out, when it touches a solid collider
 * on collisionLayer, or when AfterAttack reports a hit. OnEnable rearms everything for reuse, and
 * SelfDestroy spawns the optional finish effect and then either deactivates at once or lingers one
 * second for the trail.
 */
using UnityEngine;
using System.Linq;
public class Projectile : MonoBehaviour
{
    public float speed = 20;
    public bool penetrateWall;
    public bool isPenetrating;
    public float selfDestruct = 1;
    public float attackDuration = 0.7f;
    public string finishEffect;

    protected bool active;

    TrailRenderer trail;
    
    public bool waitAfterHit;

    Animator anim;
    protected int collisionLayer;
    protected virtual void FixedUpdate()
    {
        if (active)
        {
            transform.Translate(Vector3.up * speed * Time.fixedDeltaTime);
        }
    }
    #region HitBox

    void OnTriggerEnter2D(Collider2D col)
    {
        // Bit test of the collider's layer against the mask, e.g. layer 8 gives 1 << 8 = 256,
        // which must be set in collisionLayer; trigger colliders are ignored here.
        if (!penetrateWall && ((1 << col.gameObject.layer) & collisionLayer) >
            0 && !col.isTrigger)
        {
            SelfDestroy();
        }
    }
    #endregion
    protected virtual void OnEnable()
    {
        collisionLayer = LayerMask.GetMask("Map");
        // Clears invokes left over from a previous activation before new ones are scheduled.
        CancelInvoke();
        trail = GetComponent<TrailRenderer>();
        anim = GetComponent<Animator>();
        if (anim != null)
        {
            if (anim.parameters.Any(p => p.name == "Reset"))
            {
                anim.SetTrigger("Reset");
            }
            anim.speed = 1;
        }
        if (trail != null)
        {
            trail.Clear();
        }
        GetComponent<Collider2D>().enabled = true;
        // With the defaults, the hitbox turns off after 0.7 s and the projectile ends after 1 s.
        Invoke("SelfDestroy", selfDestruct);
        Invoke("AttackDisable", attackDuration);
        active = true;
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if(body != null)
        body.simulated = true;
    }

    void SelfDestroy()
    {
        CancelInvoke("SelfDestroy");
        CancelInvoke("AttackDisable");
        if (finishEffect != string.Empty)
        {
            GameObject finshEff = EffectSpawner.instance.GetEffect(finishEffect);
            finshEff.transform.position = transform.position;
            finshEff.SetActive(true);
            if (finshEff.GetComponent<ProjectileAttackListener>() != null)
            {
                var data = finshEff.GetComponent<ProjectileAttackListener>();
                
                GetComponent<ProjectileAttackListener>().SetChildProjectile(data);
            }
        }
        // Without a trail or waitAfterHit the object disappears at once; otherwise it stops, loses
        // its hitbox and deactivates one second later.
        if (trail == null && !waitAfterHit)
        {
            gameObject.SetActive(false);
        }
        else
        {
            active = false;
            Invoke("WaitForTrail", 1);
            AttackDisable();
        }
        if (anim != null)
        {
            // Freezes the animation; OnEnable restores speed 1.
            anim.speed = 0;
        }
    }

    void AttackDisable()
    {
        //just for safety
        GetComponent<Collider2D>().enabled = false;
    }
    void WaitForTrail()
    {
        gameObject.SetActive(false);
    }

    public void AfterAttack(IHittable other)
    {
        // Penetrating projectiles ignore the hit here and keep flying.
        if (!isPenetrating)
        {
            MonoBehaviour target = other as MonoBehaviour;
            // Attaches to the hit object, or to its nearest parent Rigidbody2D, so the projectile
            // moves with the body.
            transform.parent = GetProperParent(target.transform);
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if(body != null)
            body.simulated = false;
            active = false;
            AttackDisable();
            CancelInvoke();
            SelfDestroy();
        }
    }
    Transform GetProperParent(Transform other)
    {
        Rigidbody2D upperBody = other.GetComponentInParent<Rigidbody2D>();
        if (upperBody == null)
            return other;
        return upperBody.transform;
    }
}
