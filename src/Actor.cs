using System;
using UnityEngine;

/// <summary>
/// Body of a character: drives its Animator and moves its Rigidbody2D as the controls and the
/// ReservedAction steps ask. The character faces its transform's up.
/// </summary>
public class Actor : MonoBehaviour, IHittable
{
    public Animator anim;

    public float speed;
    public float currentSpeedMultiplier = 1f;
    public Vector2 direction;
    // Walking does not take over for this long after a knockback.
    public float knockBackTime = 0.3f;

    Rigidbody2D body;
    Stats stats;
    float sidestepSign = 1f;
    bool wasWalking;
    float busyUntil;
    bool inHitStop;
    float hitStopEnd;
    float animSpeed = 1f;

    public Vector2 currentDirection
    {
        get { return transform.up; }
    }

    void Awake()
    {
        if (anim == null)
            anim = GetComponentInChildren<Animator>();
        body = GetComponent<Rigidbody2D>();
        stats = GetComponent<Stats>();

        if (anim != null)
        {
            foreach (ReservedActionPlayer behaviour in anim.GetBehaviours<ReservedActionPlayer>())
                behaviour.actor = this;
        }
    }

    void Update()
    {
        if (inHitStop && Time.time >= hitStopEnd)
        {
            inHitStop = false;
            anim.speed = animSpeed;
        }
    }

    // While the "walking" bool is on, the body goes where direction points at speed times the
    // stick; it never slows down a faster move (a roll, a knockback) and stops when walking ends.
    // A walk's own velocity may come back a rounding above speed, hence the margin.
    void FixedUpdate()
    {
        if (body == null || anim == null || (stats != null && stats.dead))
            return;

        bool walking = anim.GetBool("walking");
        bool free = Time.time >= busyUntil && body.velocity.magnitude <= speed + 0.01f;
        if (walking && free && direction.magnitude > 0f)
        {
            SetDirection();
            body.velocity = direction * speed * currentSpeedMultiplier;
        }
        else if (wasWalking && !walking && free)
        {
            body.velocity = Vector2.zero;
        }
        wasWalking = walking;
    }

    public void SetTrigger(string name)
    {
        anim.SetTrigger(name);
    }

    public void SetBool(string name, bool value)
    {
        anim.SetBool(name, value);
    }

    public void SetFloat(string name, float value)
    {
        anim.SetFloat(name, value);
    }

    public bool HasState(string name)
    {
        return anim.HasState(name);
    }

    public void SetDirection()
    {
        if (direction.magnitude > 0f)
            transform.rotation = Quaternion.Euler(0, 0, -Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg);
    }

    public void TurnDirection(float angle)
    {
        transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + angle);
    }

    // Movement steps take value as a multiple of the character's speed.
    public void Forward(float value)
    {
        body.velocity = currentDirection * speed * value;
    }

    public void ForwardWithMultiplier(float value)
    {
        Forward(value * currentSpeedMultiplier);
    }

    public void Backward(float value)
    {
        Forward(-value);
    }

    public void SideStep(float value)
    {
        body.velocity = (Vector2)transform.right * sidestepSign * speed * value;
    }

    public void SetNewSidestepDirection()
    {
        sidestepSign = UnityEngine.Random.Range(0, 2) == 0 ? -1f : 1f;
    }

    // Speeds up along the facing by value times speed per second; meant for every update.
    public void Accelerate(float value)
    {
        body.velocity += currentDirection * speed * value * Time.deltaTime;
    }

    public void KnockBack(Vector2 attackPosition, float knockBack)
    {
        Vector2 away = (Vector2)transform.position - attackPosition;
        body.velocity = away.normalized * knockBack;
        busyUntil = Mathf.Max(busyUntil, Time.time + knockBackTime);
    }

    // The animator holds still for the hit-stop.
    public void SetHitStop(float time)
    {
        if (time <= 0f)
            return;
        if (!inHitStop)
        {
            animSpeed = anim.speed;
            inHitStop = true;
        }
        anim.speed = 0f;
        hitStopEnd = Mathf.Max(hitStopEnd, Time.time + time);
    }

    public void StaminaConsume(float stamina)
    {
        if (!stats.StaminaConsumed(stamina))
        {
            anim.SetTrigger("exhausted");
            throw new StaminaFailure();
        }
    }

    public void StaminaConsumeUpdate(float stamina)
    {
        if (!stats.StaminaConsumeUpdate(stamina))
        {
            anim.SetTrigger("exhausted");
            throw new StaminaFailure();
        }
    }

    public void Defense(float value)
    {
        stats.SetDefense(value != 0f);
    }

    public void SwapWeapon()
    {
        GetComponent<ItemSlot>().EquipWeapon();
    }

    // Attacks land on the character's Stats; its own and its side's attacks, and hits on the
    // dead, do not count.
    public AttackListener.AttackResultType ValidateAttack(AttackData adata, Guid attackId)
    {
        if (stats == null || stats.dead || adata.attacker == stats)
            return AttackListener.AttackResultType.Invalid;
        if (adata.attacker != null && adata.attacker.gameObject.tag == gameObject.tag && gameObject.tag != "Untagged")
            return AttackListener.AttackResultType.Invalid;
        return stats.ApplyDamage(adata);
    }

    // Sent by the Stats this character killed: the kill counts for the weapon in hand.
    void KillCount(string monsterName)
    {
        ItemSlot slot = GetComponent<ItemSlot>();
        if (slot != null && slot.inventory != null && slot.inventory.Items.Count > 0)
            PlayerStatus.instance.progress.AddKill(slot.inventory.currentWeapon.key);
    }
}
