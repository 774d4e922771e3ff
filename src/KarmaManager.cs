/*
 * Tracks gathered karma and turns it into life tokens, with a threshold that grows geometrically
 * and depends on the player count. Initialize must run before anything else, because every static
 * member reads the single instance. AddKarma and SpendLifeToken change the counters, SaveState and
 * LoadState copy them to and from a KarmaState, and each of these changes raises OnKarmaChanges.
 */
using DDDControl;
using System;
using UnityEngine;

public struct KarmaState
{
	public readonly float karmaGathered;
	public readonly int lifeTokenTotal;
	public readonly int lifeTokenSpent;
	public KarmaState(float gathered, int total, int spent)
	{
		karmaGathered = gathered;
		lifeTokenTotal = total;
		lifeTokenSpent = spent;
	}
}

public class KarmaManager 
{
	//Singleton Pattern
	public static KarmaManager instance;
	public static Action OnKarmaChanges;
	public float karmaGathered 
	{
		get { return _karmaGathered; }
	}
	float _karmaGathered;
	int lifeTokenTotal;
	int lifeTokenSpent;
	KarmaManager() { }
	public static void Initialize()
	{
		instance = new KarmaManager();
	}

	//param 'value' : karma value which is passed and added up. Could be vary from kind of monster
	public float AddKarma(float value)
	{
		float toNextToken = GetKarmaToNextToken();

		_karmaGathered += value;
		// Loops so that one large gain can earn several tokens. With two players and no tokens,
		// adding 250 passes 100 (token 1, 150 left), then passes 130 (token 2, 20 left), and stops
		// at the next threshold of 169.
		while (_karmaGathered >= toNextToken)
		{
			lifeTokenTotal++;
			_karmaGathered -= toNextToken;
			toNextToken = GetKarmaToNextToken();
		}

		OnKarmaChanges?.Invoke();

		return _karmaGathered;
	}

	//필요한 카르마 양을 계산합니다.
	public static float GetKarmaToNextToken()
	{
		float growthRate = 1;
		float baseKarma = 100;
		switch (DDDControl.PlayerManager.playerCount)
		{
			case 1:
				growthRate = 1.5f;
				baseKarma = 200;
				break;
			case 2:
				growthRate = 1.3f;
				baseKarma = 100;
				break;
			case 3:
				growthRate = 1.25f;
				baseKarma = 60;
				break;
			case 4:
				growthRate = 1.17f;
				baseKarma = 50;
				break;
		}
		// Player counts outside 1 to 4 keep base 100 and rate 1, so every token costs a flat 100.
		// One player needs 200, then 300, then 450.
		return baseKarma * Mathf.Pow(growthRate, instance.lifeTokenTotal);
	}

	public static int lifeToken 
	{
		get
		{
			return instance.lifeTokenTotal - instance.lifeTokenSpent;
		}
	}
	public static void SpendLifeToken()
	{
		instance.lifeTokenSpent++;
		OnKarmaChanges?.Invoke();
	}

	public static KarmaState SaveState()
	{
		return new KarmaState(instance.karmaGathered, instance.lifeTokenTotal, instance.lifeTokenSpent);
	}

	public static void LoadState(KarmaState state)
	{
		instance._karmaGathered = state.karmaGathered;
		instance.lifeTokenTotal = state.lifeTokenTotal;
		instance.lifeTokenSpent = state.lifeTokenSpent;

		OnKarmaChanges?.Invoke();
	}
}
