/*
 * Drops loot inside a collider when triggered: gold and potions in per-player counts, plus a
 * chance-based weapon and accessory. Each kind uses the inspector values when overrideDropRate is
 * set and the i_ constants otherwise. Gold and potions run on their own coroutine alongside the
 * weapon and accessory rolls. Each spawn returns the delay to wait before the next one in its run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DDDControl;

public class ItemSpawnEvent : EventObject {

    private const int i_goldDropMax= 50;
    private const float i_goldDropRate = 0.5f;
    public int goldDropMax = 50;
    [Range(0f, 1f)]
    public float goldDropRate = 0.5f;

    private const int i_potionDropMax = 3;
    private const float i_potionDropRate = 0.5f;
    public int potionDropMax = 3;
    [Range(0f, 1f)]
    public float potionDropRate = 0.5f;

    private const float i_WeaopnDropRate = 0.5f;
    [Range(0f, 1f)]
    public float WeaopnDropRate =  0.5f;

    private const float i_AccessoryDropRate = 0.2f;
    [Range(0f, 1f)]
    public float AccessoryDropRate = 0.2f;

    public List<SpawnData> itemList = new List<SpawnData>();

    public bool overrideDropRate;

    public new Collider2D collider;
    public bool testCollide = true;

    string itemToDrop;
    float dropRate;
    int dropCount;
    int numberOfPlayers;

    public override void TriggerEvent()
    {
        StartCoroutine(DefaultDropLogic());
        alreadyHappened = true;
        triggered = true;
    }

    protected IEnumerator DefaultDropLogic()
    {
        // Counts scale with player number, with zero counted as one, so gold defaults to 50 rolls
        // per player.
        numberOfPlayers = Mathf.Max(PlayerManager.playerCount, 1);

        StartCoroutine(DropGoldAndPotion());
        if (overrideDropRate)
        {
            if (Random.Range(0f, 1f) < WeaopnDropRate)
            {
                // The weapon roll comes first; when it succeeds, the accessory roll waits out the
                // weapon's 0.1 second delay.
                yield return new WaitForSeconds(SpawnWeapon());
            }
            if (Random.Range(0f, 1f) < AccessoryDropRate)
            {
                yield return new WaitForSeconds(SpawnAccessory());
            }
            
        }
        else
        {
            if (Random.Range(0f, 1f) < i_WeaopnDropRate)
            {
                yield return new WaitForSeconds(SpawnWeapon());
            }
            if (Random.Range(0f, 1f) < i_AccessoryDropRate)
            {
                yield return new WaitForSeconds(SpawnAccessory());
            }
        }
    }

    IEnumerator DropGoldAndPotion()
    {
        if (overrideDropRate)
        {
            // DropBasicsCoroutine reads the shared itemToDrop, dropRate and dropCount fields on
            // each loop, so gold must finish before the potion call overwrites them.
            yield return DropBasics("gold", goldDropRate, goldDropMax * numberOfPlayers);
            // Nothing waits on the potion run, so DropGoldAndPotion ends as soon as it starts.
            DropBasics("potion", potionDropRate, potionDropMax * numberOfPlayers);
        }
        else
        {
            yield return DropBasics("gold", i_goldDropRate, i_goldDropMax * numberOfPlayers);
            DropBasics("potion", i_potionDropRate, i_potionDropMax * numberOfPlayers);
        }
    }

    protected Coroutine DropBasics(string item, float rate, int count)
    {
        itemToDrop = item;
        dropRate = rate;
        dropCount = count;
        return StartCoroutine(DropBasicsCoroutine());
    }

    protected IEnumerator DropBasicsCoroutine()
    {
        // Each of count rolls drops one item when the roll is at most rate; with rate 0.5 and two
        // players, gold averages 50 of 100 rolls.
        for (int i = 0; i < dropCount; i++)
        {
            if (Random.Range(0f, 1f) > dropRate)
            {
                continue;
            }
            yield return new WaitForSeconds(SpawnItem(itemToDrop));
        }
    }

    protected float SpawnItem(string key)
    {
        if(key == "gold")
        {
            // Gold goes through EffectSpawner one coin at a time, with a 0.01 second gap instead
            // of the 0.1 used for items.
            EffectSpawner.instance.SetGolds(AreaCalculater.GetRandomPoint(collider, testCollide), 1);
            return 0.01f;
        }

        var item = ItemSpawner.instance.GetItem(key);
        var room = GetComponentInParent<RoomComponent>();
        if (room != null)
        {
            // Items are parented to the enclosing room when there is one; otherwise their parent
            // is left as it is.
            item.transform.SetParent(room.transform);
        }
        var point = AreaCalculater.GetRandomPoint(collider, testCollide);
        item.transform.position = point;
        item.SetActive(true);

        return 0.1f;
    }

    protected float SpawnWeapon()
    {
        var weapon = ItemSpawner.instance.GetWeapon();
        var room = GetComponentInParent<RoomComponent>();
        if (room != null)
        {
            weapon.transform.SetParent(room.transform);
        }
        var point = AreaCalculater.GetRandomPoint(collider, testCollide);
        weapon.transform.position = point;
        weapon.SetActive(true);

        return 0.1f;
    }

    protected float SpawnAccessory()
    {
        var accessory = ItemSpawner.instance.GetAccessory();
        var room = GetComponentInParent<RoomComponent>();
        if (room != null)
        {
            accessory.transform.SetParent(room.transform);
        }
        var point = AreaCalculater.GetRandomPoint(collider, testCollide);
        accessory.transform.position = point;
        accessory.SetActive(true);

        return 0.1f;
    }
}
