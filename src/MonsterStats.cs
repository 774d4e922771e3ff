/*
 * Models combat stats: StatStruct holds the numbers, StatBuff holds static transforms of a
 * StatStruct, and StatBuffFinder turns a skill name into such a transform by reflection. Stats
 * keeps a private base StatStruct and a keyed set of buffs; each AddBuff, RemoveBuff or
 * ChangeBasicStats call rebuilds currentStats by running the buffs over the base, then pushes
 * attack and move speed to the Actor. Incoming AttackData goes through ApplyDamage into guard,
 * damage, stun, knockback and death handling, while Update regenerates stamina and decays stun
 * each frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StatBuffFinder
{
    /// <summary>
    /// Resolves a name in two steps: an exact StatBuff method name is bound as a one-argument
    /// function; otherwise trailing digits are read as an int and bound into the two-argument
    /// method of the stripped name, e.g. "hp3" becomes hp with 3. Returns null when neither step
    /// finds a method.
    /// </summary>
    public static System.Func<StatStruct, StatStruct> Find(string skillName) 
    { 
        var buffs = typeof(StatBuff).GetMethods();
        var targetBuff = buffs.FirstOrDefault(buff => buff.Name == skillName);
        if (targetBuff != null)
        {
            var result = (System.Func<StatStruct, StatStruct>)System.Delegate.CreateDelegate(typeof(System.Func<StatStruct, StatStruct>), targetBuff);
            Debug.Log("Buff Added : " + skillName);
            return result;
        }

        string skillNameWithoutNumbers = System.Text.RegularExpressions.Regex.Replace(skillName, "[0-9]", string.Empty);
        // The number of digits removed is taken as the length of the trailing number; a name with
        // no digits ends here with null.
        int skillNumberLength = skillName.Length - skillNameWithoutNumbers.Length;
        if (skillNumberLength == 0)
        {
            return null;
        }
        // For "aspd12" the stripped name is "aspd" (length 4) and two digits were removed, so
        // Substring(4, 2) gives "12".
        int number = System.Convert.ToInt32(skillName.Substring(skillNameWithoutNumbers.Length, skillNumberLength));

        targetBuff = buffs.FirstOrDefault(buff => buff.Name == skillNameWithoutNumbers);
        if (targetBuff != null)
        {
            var result = (System.Func<StatStruct, int, StatStruct>)System.Delegate.CreateDelegate(typeof(System.Func<StatStruct, int, StatStruct>), targetBuff);
            // The parsed number is captured, so the returned function calls the buff with the same
            // count every time.
            return s => result(s, number);
        }

        return null;
    }
}

/// <summary>
/// Each buff takes a StatStruct by value, changes that copy and returns it, leaving the caller's
/// struct untouched; Stats chains them by passing each result to the next buff.
/// </summary>
public static class StatBuff
{
    /// <summary>
    /// Scales physical damage and all three elemental damage values; other stats are left as they
    /// are.
    /// </summary>
    public static StatStruct damageBuff(StatStruct input, float multiplier)
    {
        input.damage *= multiplier;
        input.fireDamage *= multiplier;
        input.iceDamage *= multiplier;
        input.lightningDamage *= multiplier;
        return input;
    }

    public static StatStruct EnemyStrongerByPlayerCount(StatStruct input, int count)
    {
        // Each extra player adds 20% to max HP, max stun and gold and 10% to damage: with 3
        // players, max HP 100 becomes 140, gold 10 becomes 14 and damage is multiplied by 1.2.
        input.maxHP += input.maxHP * (count - 1) * 0.2f;
        input.maxStun += input.maxStun * (count - 1) * 0.2f;
        input.gold += Mathf.FloorToInt(input.gold * (count - 1) * 0.2f);
        return damageBuff(input, (1 + (count - 1) * 0.1f));
    }
    public static StatStruct BossStrongerByPlayerCount(StatStruct input, int count)
    {
        // Bosses scale HP, stun and gold linearly instead, e.g. 3 players triple max HP, while
        // damage gets the same 10% per extra player.
        input.maxHP = input.maxHP * count;
        input.maxStun = input.maxStun * count;
        input.gold = Mathf.FloorToInt(input.gold * count);
        return damageBuff(input, (1 + (count - 1) * 0.1f));
    }

    public static StatStruct EnemyStrongerByFloor(StatStruct input, int count)
    {
        // Floor 1 gives 1x, floor 3 gives 2x, and from floor 4 on, the HP and defense multiplier
        // stays capped at 2.5.
        float multiplier = Mathf.Clamp((1 + (count - 1) * 0.5f), 1f, 2.5f);
        input.maxHP *= multiplier;
        input.defense *= multiplier;
        // Soul doubles per floor (floor 4 gives 8x); the Max keeps floor 0 or below from reducing
        // it.
        input.soul *= Mathf.Max(Mathf.Pow(2, count - 1), 1f);
        // Damage rises by 10% per floor above the first with no cap, e.g. 1.3x on floor 4.
        return damageBuff(input, (1 + (count - 1) * 0.1f));
    }

    public static StatStruct Spawned(StatStruct input)
    {
        input.soul *= 0.3f;
        input.gold = Mathf.FloorToInt(input.gold * 0.3f);
        return input;
    }

    public static StatStruct belt(StatStruct input)
    {
        // Only physical damage is raised here, not the elemental values; atkSpeed is multiplied by
        // 0.85.
        input.damage *= 1.2f;
        input.atkSpeed *= 0.85f;
        return input;
    }

    public static StatStruct headband(StatStruct input)
    {
        input.maxHP *= 0.5f;
        return damageBuff(input, 1.3f);
    }

    /// <summary>
    /// The int lets numbered names such as "hp2" resolve through StatBuffFinder, but the result
    /// does not depend on it. Since Stats keys buffs by full skill name, "hp1" and "hp2" are
    /// separate entries that each multiply max HP by 1.1.
    /// </summary>
    public static StatStruct hp(StatStruct input, int i)
    {
        input.maxHP *= 1.1f;
        return input;
    }

    public static StatStruct atk(StatStruct input, int i)
    {
        input.damage *= 1.05f;
        return input;
    }

    public static StatStruct aspd(StatStruct input, int i)
    {
        // Adds a flat 0.05 rather than a factor, so the result depends on whether it runs before
        // or after multiplicative buffs such as belt.
        input.atkSpeed += 0.05f;
        return input;
    }
}

/// <summary>
/// Plain set of every stat; all fields are float or int, which lets the + operator add them
/// generically.
/// </summary>
[System.Serializable]
public struct StatStruct
{
    public float maxHP;
    public float maxStamina;
    public float staminaRestore;
    public float staminaConsumption;

    public float damage;
    public float fireDamage;
    public float iceDamage;
    public float lightningDamage;
    public float stunDealing;

    public float defense;
    public float fireRes;
    public float iceRes;
    public float lightningRes;

    public float atkSpeed;
    public float moveSpeed;

    public float maxStun;
    public float stunRestore;

    public int gold;
    public float soul;
    public int size;

    public static StatStruct operator +(StatStruct one, StatStruct other)
    {
        // The result is boxed into an object so FieldInfo.SetValue writes into that one boxed
        // copy; passing the struct itself would box a temporary copy on each call and lose the
        // writes.
        object statStruct = new StatStruct();

        // Adds every public float and int field pairwise, e.g. maxHP 100 + 20 gives 120; a field
        // of any other type would keep its default.
        var fields = typeof(StatStruct).GetFields();
        foreach(var field in fields)
        {
            if(field.FieldType == typeof(float))
            {
                float oneValue = (float)field.GetValue(one);
                float otherValue = (float)field.GetValue(other);
                field.SetValue(statStruct, oneValue + otherValue);
            }
            else if(field.FieldType == typeof(int))
            {
                int oneValue = (int)field.GetValue(one);
                int otherValue = (int)field.GetValue(other);
                field.SetValue(statStruct, oneValue + otherValue);
            }
        }
        return (StatStruct)statStruct;
    }
}

public class Stats : MonoBehaviour
{
    /// <summary>
    /// Buffs keyed by name; a key holds one buff at most, so adding an existing key replaces its
    /// buff.
    /// </summary>
    private Dictionary<string, System.Func<StatStruct, StatStruct>> appliedBuffs = new Dictionary<string, System.Func<StatStruct, StatStruct>>();
    /// <summary>
    /// Components created for skills, keyed by skill name so they can be destroyed when replaced or
    /// removed.
    /// </summary>
    private Dictionary<string, Component> appliedComponent = new Dictionary<string, Component>();

    public bool useDefaultHPBar = true;

    public string monsterName;

    public bool isBoss;
    public Transform hpBarPosition;

    /// <summary>
    /// Unbuffed stats; only Start and ChangeBasicStats set them, and ApplyBuffs rebuilds
    /// currentStats from them.
    /// </summary>
    private StatStruct basicStats;
    public StatStruct currentStats;
    
    public float currentHP;
    public float currentStamina;
    public float currentStun;
    
    public System.Action<Actor, float> damageEvent;
    public System.Action<Stats, Stats> dieEvent;
    public System.Action defenseEvent;

    private Actor actor;
    private bool defended;
    private float defenseTime;
    
    [System.NonSerialized]
    public bool dead;
    private bool invincible;
    private bool isAlreadyRed;

    /// <summary>
    /// A null assignment is ignored, so this setter cannot clear an existing Actor reference.
    /// </summary>
    public Actor Actor
    {
        get
        {
            return actor;
        }
        set
        {
            if(value != null)
            {
                actor = value;
            }
        }
    }

    public void AddBuff(string key, System.Func<StatStruct, StatStruct> buff) 
    {
        if (appliedBuffs.ContainsKey(key))
        {
            appliedBuffs[key] = buff;
        }
        else
        {
            appliedBuffs.Add(key, buff);
        }
        ApplyBuffs();
    }
    public void RemoveBuff(string key)
    {
        if (appliedBuffs.ContainsKey(key))
        {
            appliedBuffs.Remove(key);
        }
        ApplyBuffs();
    }
    private void ApplyBuffs()
    {
        // Starts from basicStats every time, so buffs never compound across rebuilds; each buff
        // receives the previous buff's output in the dictionary's enumeration order.
        StatStruct current = basicStats;
        foreach(var buff in appliedBuffs)
        {
            current = buff.Value(current);
        }
        currentStats = current;
        ApplyStatsToAnimator();
    }

    public void resetCurrentStats()
    {
        currentHP = currentStats.maxHP;
        currentStamina = currentStats.maxStamina;
        currentStun = 0;
    }

    void Start()
    {
        actor = GetComponent<Actor>();
        
        // Anything without PlayerControl is treated as a monster; players keep default base stats
        // until ChangeBasicStats and only get a one-second invincibility window.
        if(GetComponent<PlayerControl>() == null)
        {
            basicStats = MonsterDB.dictionary[monsterName];
            currentStats = basicStats;

            // The player count and the floor are captured into the lambdas now, so later changes
            // to either do not rescale this monster.
            int playerCount = DDDControl.PlayerManager.playerCount;
            if(playerCount > 1)
            {
                if (isBoss)
                {
                    AddBuff("BossStrongerByPlayerCount", (stat) => StatBuff.BossStrongerByPlayerCount(stat, playerCount));
                }
                else
                {
                    AddBuff("EnemyStrongerByPlayerCount", (stat) => StatBuff.EnemyStrongerByPlayerCount(stat, playerCount));
                }
            }
            if(FloorManager.instance != null)
            {
                int floor = FloorManager.instance.FloorNum;
                AddBuff("EnemyStrongerByFloor", (stat) => StatBuff.EnemyStrongerByFloor(stat, floor));
            }

            // Runs after the buffs so current HP and stamina start at the buffed maxima.
            resetCurrentStats();
        }
        else
        {
            StartCoroutine(StartingInvincible());
        }
    }

    void Update()
    {
        if (regainingStamina)
        {
            // Stamina regenerates only while regainingStamina is set; any consumption clears it
            // for one second.
            currentStamina = Mathf.Clamp(currentStamina + currentStats.staminaRestore * Time.deltaTime, 0, currentStats.maxStamina);
        }
        // Stun decays by stunRestore per second and is kept between 0 and maxStun.
        currentStun = Mathf.Clamp(currentStun - currentStats.stunRestore * Time.deltaTime, 0, currentStats.maxStun);
    }

    private IEnumerator StartingInvincible()
    {
        invincible = true;
        yield return new WaitForSeconds(1f);
        invincible = false;
    }

    /// <summary>
    /// Invincibility voids the hit; otherwise damage is applied first, and the result is Blocked
    /// when a frontal guard held and the hit's stun was below maxStun.
    /// </summary>
    public AttackListener.AttackResultType ApplyDamage(AttackData adata)
    {
        if (invincible)
        {
            return AttackListener.AttackResultType.Invalid;
        }
        
        ApplyDamageDeserialized(adata);
        if (defended && IsDefenseValid(adata.attackPosition) && adata.stun < currentStats.maxStun)
        {
            return AttackListener.AttackResultType.Blocked;
        }
        return AttackListener.AttackResultType.Valid;
    }
    
    private void ApplyDamageDeserialized(AttackData adata)
    {
        // A hit from an attacker with the same tag is ignored unless that tag is "Untagged", so
        // objects sharing a tag do not damage each other.
        if(adata.attacker != null && adata.attacker.gameObject.tag == gameObject.tag
            && gameObject.tag != "Untagged")
        {
            return;
        }

        if (defended && IsDefenseValid(adata.attackPosition))
        {
            ApplyDefense(adata);
            return;
        }

        var damage = calculateDamage(adata);
        // A hit that would deal under 1 damage is dropped before any stun, event or knockback.
        if(damage < 1f)
        {
            return;
        }

        CallDamageEvent(adata.attacker, damage);

        currentStun += adata.stun;

        StartCoroutine(BlinkRed());
        if(adata.attacker != null)
        {
            // Reports only the HP actually removed, measured before the subtraction: with 5 HP
            // left, a 20 damage hit reports 5.
            adata.attacker.gameObject.SendMessage("DamageDealt", Mathf.Max(0f, Mathf.Min(damage, currentHP)), SendMessageOptions.DontRequireReceiver);
        }
        currentHP -= damage;

        // Below 1 HP a StrongWill component may revive the target at 1 HP; otherwise it dies. Stun
        // only triggers when the target survives and accumulated stun exceeds maxStun.
        if(currentHP < 1f)
        {
            if(GetComponent<StrongWill>() != null && GetComponent<StrongWill>().TryRevive())
            {
                currentHP = 1;
                KnockBack(adata);
            }
            else
            {
                Die(adata);
            }
        }
        else if(currentStun > currentStats.maxStun)
        {
            Stun(adata);
        } 
        else
        {
            KnockBack(adata);
        }
    }

    private void CallDamageEvent(Stats attacker, float damage)
    {
        if(damageEvent != null)
        {
            // Listeners receive the attacker's Actor, or null when there is no attacker or it has
            // no Actor.
            if(attacker != null && attacker.Actor != null)
                damageEvent(attacker.Actor, damage);
            else
                damageEvent(null, damage);
        }

        if (useDefaultHPBar)
        {
            // The HP bar is anchored at hpBarPosition when set, otherwise at this transform.
            if(hpBarPosition != null)
                DDDUI.InGameHUD.SetHPBar(hpBarPosition, this);
            else
                DDDUI.InGameHUD.SetHPBar(transform, this);
        }
    }

    private void SetStaminaBar()
    {
        if (hpBarPosition != null)
            DDDUI.InGameHUD.SetStaminaBar(hpBarPosition, this);
        else
            DDDUI.InGameHUD.SetStaminaBar(transform, this);
    }

    private void Die(AttackData adata)
    {
        var attacker = adata.attacker;
        // The death animation runs on every call, but the dead check below lets rewards, physics
        // and dieEvent happen only once.
        actor.anim.SetBool("hit", false);
        actor.anim.SetBool("down", false);
        if (actor.HasState("die"))
            actor.anim.Play("die");
        else
            actor.SetTrigger("die");

        if (dead)
            return;

        if (attacker != null)
        {
            if(attacker.GetComponent<PlayerControl>() != null)
            {
                // A player kill adds this monster's soul as karma; a kill by any other Stats adds
                // the soul to that attacker's currentStats instead.
                KarmaManager.instance.AddKarma(currentStats.soul);
                attacker.SendMessage("KillCount", monsterName, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                StatStruct attackerStats = attacker.currentStats;
                attackerStats.soul += currentStats.soul;
                attacker.currentStats = attackerStats;
            }
        }

        actor.KnockBack(adata.attackPosition, adata.knockBack);

        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // Dropping the rigidbody constraints, halving drag and adding a random impulse torque of
        // up to 3 either way lets the body tumble.
        rb.constraints = RigidbodyConstraints2D.None;
        rb.drag = rb.drag / 2;
        rb.AddTorque(UnityEngine.Random.Range(-3f, 3f), ForceMode2D.Impulse);
        EffectSpawner.instance.SetGolds(transform.position, currentStats.gold);

        dead = true;
        if(dieEvent != null)
            dieEvent(this, attacker);
    }

    private void Stun(AttackData adata)
    {
        actor.SetTrigger("down");
        actor.KnockBack(adata.attackPosition, adata.knockBack);
        currentStun = 0;
    }

    private void KnockBack(AttackData adata)
    {
        actor.SetHitStop(adata.hitStop);
        actor.SetTrigger("hit");
        // The animator receives the reciprocal of shakeTime, e.g. 0.25 becomes 4.
        actor.SetFloat("shakeTime", 1 / adata.shakeTime);
        actor.KnockBack(adata.attackPosition, adata.knockBack);
    }

    private float calculateDamage(AttackData adata)
    {
        // Defense is a flat subtraction that is not clamped here, so it can eat into elemental
        // damage: damage 5 against defense 10 gives -5, and 7.5 elemental then totals 2.5.
        var physicalDamage = adata.damage - currentStats.defense;

        // Resistance is a fraction: fireRes 0.25 lets 75% through, so 10 fire deals 7.5; a
        // resistance above 1 yields 0 rather than a negative value.
        var fireDamage = Mathf.Max(0f, (1f - currentStats.fireRes) * adata.fireDamage);
        var iceDamage = Mathf.Max(0f, (1f - currentStats.iceRes) * adata.iceDamage);
        var lightningDamage = Mathf.Max(0f, (1f - currentStats.lightningRes) * adata.lightningDamage);

        var elementalDamage = fireDamage + iceDamage + lightningDamage;

        var scaledPhysical = physicalDamage * adata.damageMultiplier;
        var scaledElemental = elementalDamage * adata.elementalMultiplier;

        // Physical and elemental parts have separate multipliers, and the total is never negative.
        return Mathf.Max(0f, scaledPhysical + scaledElemental);
    }

    private IEnumerator BlinkRed()
    {
        // A hit that lands during a blink does nothing here, so the first blink's saved colours
        // are not overwritten with red.
        if (isAlreadyRed) yield break;
        isAlreadyRed = true;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        Color[] origials = new Color[renderers.Length];
        for(int i=0; i < renderers.Length; i++)
        {
            // Only materials with _Color are tinted and restored; the other entries of origials
            // are never read.
            if (renderers[i].material.HasProperty("_Color"))
            {
                origials[i] = renderers[i].material.color;
                renderers[i].material.color = Color.red;
            }
        }
        yield return new WaitForSeconds(0.05f);
        for(int i=0; i < renderers.Length; i++)
        {
            if (renderers[i].material.HasProperty("_Color"))
            {
                renderers[i].material.color = origials[i];
            }
        }
        isAlreadyRed = false;
    }

    private void ApplyDefense(AttackData adata)
    {
        float efficent;
        // Guard timing: a guard raised within the last 0.3 seconds lets only 5% through, an older
        // one 33%, so a 40 damage hit becomes 2 or 13.2.
        if(Time.time - defenseTime > 0.3f)
        {
            efficent = 0.33f;
        }
        else
        {
            efficent = 0.05f;
        }

        var damage = calculateDamage(adata) * efficent;

        try
        {
            // Blocking costs 2.5 stamina per point of stun; a StaminaFailure from the actor is
            // swallowed, so the block still applies.
            actor.StaminaConsume(adata.stun * 2.5f);
        }
        catch (StaminaFailure) { }

        CallDamageEvent(adata.attacker, damage);
        currentHP -= damage;
        if (currentHP < 1f)
        {
            if (GetComponent<StrongWill>() != null && GetComponent<StrongWill>().TryRevive())
            {
                currentHP = 1;
            }
            else
            {
                Die(adata);
                return;
            }
        }
        // A guard break compares only this hit's stun with maxStun, not the accumulated stun, and
        // resets stun to 0.
        if (adata.stun > currentStats.maxStun)
        {
            actor.SetTrigger("down");
            actor.KnockBack(adata.attackPosition, adata.knockBack);
            currentStun = 0;
        }
        else
        {
            actor.KnockBack(adata.attackPosition, adata.knockBack);
            if (defenseEvent != null)
            {
                defenseEvent();
            }
            else
            {
                Debug.Log("Defense effect not found");
            }
        }
    }

    private bool IsDefenseValid(Vector2 attackPosition)
    {
        // A z rotation of 0 is taken as facing +Y, hence the 90 degree offset on the atan2 angle.
        float characterDirection = transform.rotation.eulerAngles.z;
        float pointDirection = Mathf.Atan2((attackPosition.y - transform.position.y),
            (attackPosition.x - transform.position.x))
            * Mathf.Rad2Deg
            - 90;

        // The guard covers 120 degrees to either side: facing up, an attacker to the right is 90
        // degrees off and blocked, while one directly below is 180 degrees off and not.
        return Mathf.Abs(Mathf.DeltaAngle(characterDirection, pointDirection)) < 120;
    }

    public void ChangeBasicStats(StatStruct stat)
    {
        basicStats = stat;
        ApplyBuffs();
    }

    private bool regainingStamina = true;
    private void RegainStamina() { regainingStamina = true; }
    /// <summary>
    /// Each call pauses regeneration and restarts the one-second timer, so stamina returns only
    /// after a full second with no consumption.
    /// </summary>
    public bool StaminaConsumed(float stam)
    {
        SetStaminaBar();
        regainingStamina = false;
        CancelInvoke("RegainStamina");
        Invoke("RegainStamina", 1f);

        // Only an exactly empty bar fails; a cost larger than what remains still succeeds and
        // clamps to 0, e.g. 5 left minus 10 gives 0 and true, and the next call returns false.
        if (currentStamina == 0)
            return false;
        
        currentStamina -= stam * currentStats.staminaConsumption;
        if (currentStamina < 0)
        {
            currentStamina = 0;
        }

        return true;
    }
    public bool StaminaConsumeUpdate(float stam)
    {
        regainingStamina = false;
        CancelInvoke("RegainStamina");
        Invoke("RegainStamina", 1f);

        if (currentStamina == 0)
            return false;
        
        // Per-frame variant: stam is a rate per second scaled by deltaTime, and the bar is not
        // refreshed on the frame stamina is clamped to 0 or while it is full.
        currentStamina -= stam * currentStats.staminaConsumption * Time.deltaTime;
        if (currentStamina < 0)
        {
            currentStamina = 0;
        }
        else
        {
            if(currentStamina != currentStats.maxStamina)
            {
                SetStaminaBar();
            }
        }

        return true;
    }

    public void SetDefense(bool defenseUp)
    {
        this.defended = defenseUp;
        // The time is recorded both when guarding starts and when it stops; ApplyDefense uses it
        // to judge timing.
        defenseTime = Time.time;
    }

    public void RestoreHealth(float health)
    {
        currentHP = Mathf.Clamp(currentHP + health, 0f, currentStats.maxHP);
    }

    public void ApplyStatsToAnimator()
    {
        // Actor is fetched here rather than taken from Start, so buffs added before Start can
        // still reach the animator; without an Actor nothing is pushed.
        actor = GetComponent<Actor>();
        if (actor == null) return;
        
        // atkspeed is set only if the animator declares that parameter.
        if (actor.anim.parameters.Any(param => param.name == "atkspeed"))
        {
            actor.SetFloat("atkspeed", currentStats.atkSpeed);
        }
        actor.speed = currentStats.moveSpeed;
    }
    
    public void SetSkills(IEnumerable<string> skillNames) 
    {
        foreach(var skillName in skillNames)
        {
            AddEffect(skillName);
        }
    }

    public void AddEffect(string skillName)
    {
        // One name can match both a stat buff and a SkillAdder method; each match is applied on
        // its own under the same key.
        var buff = StatBuffFinder.Find(skillName);
        if (buff != null)
        {
            AddBuff(skillName, buff);
        }

        var skills = typeof(SkillAdder).GetMethods();
        var targetSkill = skills.FirstOrDefault(skill => skill.Name == skillName);
        if (targetSkill != null)
        {
            // SkillAdder methods are invoked as static methods taking this GameObject; the
            // returned object is stored as a Component, or as null when it is not one.
            AddComponent(skillName, targetSkill.Invoke(null, new object[] { gameObject }) as Component);
            Debug.Log("Component Added : " + skillName);
        }

        // Clamps current HP to a max that may have dropped, e.g. headband halves maxHP 100 to 50,
        // so 80 HP falls to 50.
        currentHP = Mathf.Min(currentHP, currentStats.maxHP);
    }

    private void AddComponent(string key, Component comp)
    {
        if (appliedComponent.ContainsKey(key))
        {
            // Adding a skill again destroys its previous component before storing the new one.
            Destroy(appliedComponent[key]);
            appliedComponent[key] = comp;
        }
        else
        {
            appliedComponent.Add(key, comp);
        }
    }

    private void RemoveComponent(string key)
    {
        if (appliedComponent.ContainsKey(key))
        {
            Destroy(appliedComponent[key]);
            appliedComponent.Remove(key);
        }
    }

    public void RemoveEffect(string skillName)
    {
        // Removes both the stat buff and the component registered under the name; a missing key is
        // ignored, but the buffs are still recomputed.
        RemoveBuff(skillName);
        RemoveComponent(skillName);
    }
}
