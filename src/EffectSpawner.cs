/*
 * Keeps per-name pools of effect objects loaded from Resources under Prefabs/Effects, reachable
 * through a static instance set in Awake. Start pre-creates the reserved counts plus a batch of
 * gold, all inactive and parented here. GetEffect returns an inactive pooled object when one
 * exists and otherwise instantiates another and adds it to the pool. Callers activate what they
 * receive, and an object counts as free again once it is inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectSpawner : MonoBehaviour {
	[Serializable]
	public struct EffectReservation
	{
		public string name;
		public int number;
	}

	public EffectReservation[] reservation;
	public static EffectSpawner instance;
	public int reservedGold = 50;

	/// <summary>
	/// Objects stay in their list whether active or not; activeSelf alone marks them busy or free.
	/// </summary>
	Dictionary<string, List<GameObject>> effectPool = new Dictionary<string, List<GameObject>> ();

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		SetReservedEffects ();
	}

	void SetReservedEffects()
	{
		foreach (EffectReservation r in reservation) {
			List<GameObject> resultList = new List<GameObject> ();
			for (int i = 0; i < r.number; i++) {
				GameObject effect = Instantiate (Resources.Load ("Prefabs/Effects/" + r.name)) as GameObject;
				effect.transform.parent = transform;
				effect.SetActive (false);
				resultList.Add (effect);
			}
			// Dictionary.Add throws on a duplicate key, so reservation names must be unique and
			// none may be "gold", which is added below.
			effectPool.Add (r.name, resultList);
		}

		List<GameObject> gold = new List<GameObject> ();
		for (int i = 0; i < reservedGold; i++) {
			GameObject effect = Instantiate (Resources.Load ("Prefabs/Effects/gold")) as GameObject;
			effect.transform.parent = transform;
			effect.SetActive (false);
			gold.Add (effect);
		}
		effectPool.Add ("gold", gold);
	}

	public GameObject GetEffect(string effectName)
	{
		// Unknown names get an empty list, so the first request for them always instantiates.
		if(!effectPool.ContainsKey(effectName))
		{
			List<GameObject> list = new List<GameObject> ();
			effectPool.Add (effectName, list);
		}

		// Drops entries destroyed elsewhere, which Unity reports as null, before they can be
		// returned.
		effectPool[effectName].RemoveAll (effect => effect == null);
		if(effectPool [effectName].Exists (effect => !effect.activeSelf))
		{
			var freeEffect = effectPool [effectName].Find (effect => !effect.activeSelf);
			// Reparenting reclaims objects that a caller moved under another parent.
			freeEffect.transform.parent = this.transform;
			return freeEffect;
		}
		GameObject toLoad = Resources.Load<GameObject> ("Prefabs/Effects/" + effectName);
		GameObject actualEffect = Instantiate (toLoad);
		actualEffect.transform.parent = this.transform;
		effectPool [effectName].Add (actualEffect);
		return actualEffect;
	}

	public void SetGolds(Vector2 position, int count)
	{
		// Each coin is taken and activated before the next GetEffect, so no coin is handed out
		// twice; a count of zero spawns nothing.
		for (int i = 0; i < count; i++) {
			var gold = GetEffect ("gold");
			gold.SetActive (true);
			gold.transform.position = position;
		}
	}
}
