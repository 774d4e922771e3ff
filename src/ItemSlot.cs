/*
 * Holds a player's equipment. ItemSlot<T> is a queue whose head is the active item, with an
 * optional capacity and rotation helpers. The ItemSlot component wraps an Inventory, and
 * Initialize must run first to fetch Stats and the animator and equip the inventory's weapon and
 * accessory. Picking up a DroppedItem equips an accessory, pushes a weapon into the queue or adds
 * a potion, then respawns whatever was displaced and destroys the pickup. Weapon changes swap hand
 * models and rebind the animator at frame end, and listeners are notified through the Action
 * fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DDDControl;

// Head is Active
public class ItemSlot<T> : Queue<T> where T : Item {
    /// <summary>
    /// null means unlimited; MaxCapacity then reports 0.
    /// </summary>
    protected int? maxCapacity = null;
    public ItemSlot () {
        this.maxCapacity = null;
    }

    public ItemSlot (int number) {
        this.maxCapacity = number;
    }

    public int MaxCapacity { get { return maxCapacity ?? 0; } }

    public List<T> SetCapacity(int c)
    {
        var answer = new List<T>();
        // Each pass rotates the tail to the head and removes it, so the newest items go first:
        // [A,B,C] cut to 2 removes C and leaves A active.
        for (int i = this.Count; i > c; i--) {
            ReverseCirculate();
            answer.Add(base.Dequeue());
        }
        maxCapacity = c;
        return answer;
    }

    public T AddItem (T newElement) {
        // With no capacity, -1 never matches Count, so adding always appends. When full, the
        // active head is removed and returned, and the newcomer is moved to the head: [A,B] plus C
        // becomes [C,B], returning A.
        if (this.Count == (maxCapacity ?? -1)) // return head
        {
            T result = base.Dequeue ();
            base.Enqueue (newElement);
            ReverseCirculate ();
            return result;

        }
        else {
            base.Enqueue (newElement);
            return null;
        }
    }

    public void Circulate () {
        if (Count == 0) return;

        var temp = Dequeue ();
        Enqueue (temp);
    }

    public void ReverseCirculate () {
        for (int i = 1; i < Count; i++) {
            Circulate ();
        }
    }

    public T Remove (string key) {
        // Rotates before each check, so after removal the item that followed the removed one is
        // active: removing B from [A,B,C] leaves [C,A]. A miss rotates back to the starting order.
        for (int i = 0; i < Count; i++) {
            Circulate ();
            if (Peek ().key == key) return Dequeue ();
        }
        return null;
    }

    public T Remove(Item item)
    {
        for (int i = 0; i < Count; i++)
        {
            Circulate();
            if (Peek() == item) return Dequeue();
        }
        return null;
    }
}

public class ItemSlot : MonoBehaviour
{
	//Weapon handling

	[NonSerialized]
	public int maxPotion = 3;
	/// <summary>
	/// Not serialized, so scene data cannot change the defaults of 3 potions and 250 health per
	/// potion.
	/// </summary>
	[NonSerialized]
	public float potionHeal = 250f;

	Animator anim;
	Stats stat;

	public Transform rightHand;
	public Transform leftHand;

	public Action OnWeaponChanged;
	public Action OnAccessoryChanged;
	public Action OnItemRefresh;
	public Action OnItemRotate;
	public Action<int> OnPotionCountChanged;

	public Inventory inventory;

	/// <summary>
	/// The numeric value, starting at 1, is what the animator receives as weaponType. Weapon data
	/// must name a member exactly, since SetWeapon parses it.
	/// </summary>
	public enum WeaponType
	{
		giantSword = 1,
		dualSword,
		javelin,
		hammer,
		leek,
		guitar,
		boxing,
		frypan, 
		musket,
		bow,
		staff,
		lance,
		book,
		whip,
		swtch,
		fan,
		crowbar,
		katana,
		tomahawk,
		glave,
		flail
	}

	int weaponTypeNum;
	public bool isReviving = false;

	float staminaReserved;
	Item usingItem;

	public void Initialize(Inventory inven)
	{
		stat = GetComponent<Stats>();
		anim = GetComponent<Actor>().anim;
		inventory = inven;

		SetWeapon(inventory.currentWeapon);
		EquipAccessory(inventory.currentAccessory);
	}

	void SetWeapon(Weapon newWeapon)
	{
		string type = newWeapon.data.weaponType;
		string rightModel = newWeapon.data.rightHandModel;
		string leftModel = newWeapon.data.leftHandModel;

		//repairing missing anim error
		if (anim == null)
		{
			anim = GetComponentInChildren<Animator>();
		}

		WeaponType weaponType = (WeaponType)Enum.Parse(typeof(WeaponType), type);
		SetWeaponModel(rightModel, rightHand);
		SetWeaponModel(leftModel, leftHand);
		
		weaponTypeNum = (int)weaponType;
		//animation setting is performed after model setting is finished.
		StartCoroutine(AnimationRebind());
	}
	/// <summary>
	/// Waits until frame end so the old models destroyed in SetWeaponModel are gone and the new
	/// ones are in place before the animator rebinds.
	/// </summary>
	IEnumerator AnimationRebind()
	{
		yield return new WaitForEndOfFrame();
		rightHand.gameObject.SetActive(true);
		leftHand.gameObject.SetActive(true);

		anim.transform.localRotation = Quaternion.identity;
		anim.Rebind(); //\uB9AC\uBC14\uC6B4\uB4DC\uD558\uACE0 \uD30C\uB77C\uBBF8\uD130 \uC138\uD305 \uC548\uD558\uACE0 \uB85C\uC9C1 \uB3CC\uB7EC\uAC00\uBA74 undefined error \uB738.
		// Set after Rebind, which resets animator parameters.
		anim.SetInteger("weaponType", weaponTypeNum);
		if (isReviving)
		{
			anim.Play("revive");
			isReviving = false;
		}
		
		//Animation rebind will reset the animator's state.
		//So, let's set the flags back to Actor.
		Actor act = GetComponent<Actor>();
		ReservedActionPlayer[] behaviourList = anim.GetBehaviours<ReservedActionPlayer>();
		foreach(ReservedActionPlayer behaviour in behaviourList)
		{
			behaviour.actor = act;
		}

		//now, status will be reset by weapon change
		if(act)
			act.GetComponent<Stats>().ApplyStatsToAnimator();
	}

	void SetWeaponModel(string modelName, Transform hand)
	{
		//cleantup all weapon models
		int childCount = hand.childCount;
		// childCount is read once and Destroy only takes effect later in the frame, so child
		// indices stay valid through the loop.
		for (int i = 0; i < childCount; i++)
		{
			Destroy(hand.GetChild(i).gameObject);
		}

		if (modelName == null)
		{
			return;
		}

		GameObject weaponModel = Instantiate(Resources.Load("Prefabs/WeaponModels/" + modelName)) as GameObject;
		
		//save local transform rotation to restore after set parent.
		Quaternion localTrUserSetting = weaponModel.transform.localRotation;
		weaponModel.transform.parent = hand;
		weaponModel.transform.localPosition = Vector3.zero;
		weaponModel.transform.localRotation = localTrUserSetting;

		
		// Strips the suffix Instantiate adds: "Sword(Clone)" becomes "Sword".
		int idx = weaponModel.name.IndexOf("(Clone)");
		int len = weaponModel.name.Length - idx;
		weaponModel.name = weaponModel.name.Remove(idx, len);
	}

	#region Item Functions
	public bool IsPotionMax()
	{
		return inventory.potionCount >= maxPotion;
	}

	public void RefreshPotionCount()
	{
		OnPotionCountChanged?.Invoke(inventory.potionCount);
	}

	public void RefreshWeapon()
	{
		SetWeapon(inventory.currentWeapon);
		PlayerStatus.instance.RefreshPlayerStats(inventory);
		OnWeaponChanged?.Invoke();
	}

	public void EquipWeapon()
	{
		RefreshWeapon();
		OnItemRefresh();
	}

	/// <summary>
	/// Removes the old accessory's effect and returns it for respawning; passing null unequips
	/// without firing events or refreshing stats.
	/// </summary>
	public Accessory EquipAccessory(Accessory toEquip)
	{
		Accessory former = inventory.currentAccessory;
		inventory.currentAccessory = toEquip;

		if(former != null)
		{
			stat.RemoveEffect(former.key);
		}

		if(toEquip == null)
		{
			return former;
		}
		
		//Set for headsup
		OnAccessoryChanged?.Invoke();

		PlayerStatus.instance.RefreshPlayerStats(inventory);
		OnItemRefresh?.Invoke();

		stat.AddEffect(toEquip.key);
		
		return former;
	}

	public void ToNextItem()
	{
		inventory.Items.Circulate();
		OnItemRefresh?.Invoke();
		OnItemRotate?.Invoke();
	}

	public void GetItem(DroppedItem droppedItem)
	{
		Item item = droppedItem.item;
		if (item == null)
		{
			return;
		}

		Item former = null;
		// An accessory swaps with the equipped one, and a weapon may displace the active weapon;
		// any Consumable counts as one potion.
		if (item is Accessory)
		{
			former = EquipAccessory(item as Accessory);
		}
		else if (item is Weapon)
		{
			former = inventory.Items.AddItem(item as Weapon);
			//Add swap animation after get new weapon
			GetComponent<Actor>().anim.Play("SwapWeapon");
		}
		else if (item is Consumable)
		{
			if (inventory.potionCount >= maxPotion)
			{
				// Returning here, or for a null item, leaves the pickup in the world.
				return;
			}
			inventory.potionCount++;
			OnPotionCountChanged?.Invoke(inventory.potionCount);
		}
		
		if (former != null)
		{
			// A displaced item from a shop purchase drops at the player; otherwise it takes the
			// pickup's place.
			Vector3 droppedItemPosition = droppedItem.forSale ? transform.position : droppedItem.transform.position;
			if (former is Weapon)
			{
				GameObject newItem = ItemSpawner.instance.GetItem(former.key, (former as Weapon).weaponLevel);
				newItem.transform.position = droppedItemPosition;
			}
			else
			{
				GameObject newItem = ItemSpawner.instance.GetItem(former.key, 0);
				newItem.transform.position = droppedItemPosition;
			}
		}

		GameObject ownEffect = EffectSpawner.instance.GetEffect("getItem");
		ownEffect.transform.position = droppedItem.transform.position;
		ownEffect.SetActive(true);
		
		//preventing any bug, destroy the object itself no matter what.
		Destroy(droppedItem.gameObject);
	}

	public void UsePotion()
	{
		if (inventory.potionCount <= 0)
		{
			return;
		}
		stat.RestoreHealth(potionHeal);
		inventory.potionCount--;
		OnPotionCountChanged?.Invoke(inventory.potionCount);
	}
	#endregion

	#region Item Skill Features
	public void ReservedStaminaConsume()
	{
		// When stamina can't be paid, the exhausted trigger plays and StaminaFailure is thrown to
		// the caller.
		if (!stat.StaminaConsumed(staminaReserved))
		{
			anim.SetTrigger("exhausted");
			throw new StaminaFailure();

		}
	}

	/// <summary>
	/// 현재 시전 중인 리롤여부가 false라면, 인벤토리에서 가져와 소비합니다.
	/// </summary>
	public void ConsumeItem()
	{
		// usingItem must be a Consumable; a reusable one is left untouched, including usingItem.
		// The last unit removes it from Items by reference; otherwise count drops by one, e.g. 3
		// to 2.
		Consumable c = (usingItem as Consumable);
		if(c.reusable)
		{
			return;
		}

		if(c.count <= 1)
		{
			inventory.Items.Remove(usingItem);
		} else
		{
			c.count--;
		}
		OnItemRefresh();
		usingItem = null;
	}
	#endregion
}
