/*
 * Animates a medal icon flying from a world position to a player's HUD medal slot, then punches it
 * and marks the medal on that HUD. A lazily created singleton runs the coroutine and keeps a
 * growing list of reusable UI icons. When no idle icon exists, a new one is instantiated under the
 * first Canvas found. ShowAnimation hands its arguments over through fields that the coroutine
 * copies on its first step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DDDUI;

public class MedalEffectSpawner : MonoBehaviour {
	static MedalEffectSpawner _instance;
	List<RectTransform> medalIcons = new List<RectTransform>();
	/// <summary>
	/// The first access creates a new GameObject carrying this component, so calls never return
	/// null.
	/// </summary>
	public static MedalEffectSpawner instance {
		get {
			if (_instance != null) {
				return _instance;
			} else {
				var g  = new GameObject ("MedalEffectSpawner");
				_instance = g.AddComponent<MedalEffectSpawner> ();
				return _instance;
			}
		}
	}

	GameObject medalIconPrefab;

	void LoadMedalIconPrefab()
	{
		if (medalIconPrefab != null) {
			return;
		}
		medalIconPrefab = Resources.Load<GameObject> ("medalIcon");
	}

	/// <summary>
	/// These are handoff fields. StartCoroutine runs the coroutine up to its first yield
	/// immediately, so it copies them before another call can overwrite them.
	/// </summary>
	Vector3 startPosInput;
	int playerIndexInput;
	public static void ShowAnimation(Vector3 startingPosition, int playerIndex)
	{
		instance.startPosInput = startingPosition;
		instance.playerIndexInput = playerIndex;
		instance.StartCoroutine (instance.ShowGetMedalAnimation ());
	}

	IEnumerator ShowGetMedalAnimation()
	{
		Vector3 startingPosition = startPosInput;
		int playerIndex = playerIndexInput;
		Vector2 startingInCanvas = Camera.main.GetCanvasPosition (startingPosition);

		// Any icon that is inactive in the hierarchy has finished its animation and can be reused.
		var idleIcon = medalIcons.FirstOrDefault (i => !i.gameObject.activeInHierarchy);

		if (idleIcon == null) {
			LoadMedalIconPrefab ();
			var medalIcon = Instantiate (medalIconPrefab);
			// Passing false keeps the prefab's local layout instead of its world position.
			medalIcon.transform.SetParent (FindObjectOfType<Canvas> ().transform, false);
			idleIcon = medalIcon.GetComponent<RectTransform> ();

			medalIcons.Add (idleIcon);
		}

		idleIcon.gameObject.SetActive (true);
		idleIcon.anchoredPosition = startingInCanvas;

		// playerIndex must be a valid index into huds, or the indexer throws.
		PlayerHUD targetHUD = InGameHUD.instance.huds [playerIndex];
		var targetTransform = targetHUD.medal.transform.GetChild (0);

		// From makes the icon start at 1.2 times its scale and shrink back while it moves. The
		// linear x and cubic-in y eases bend the path.
		idleIcon.DOScale (Vector3.one * 1.2f, 0.5f).From ();
		idleIcon.DOMoveX (targetTransform.position.x, 0.5f).SetEase (Ease.Linear);
		idleIcon.DOMoveY (targetTransform.position.y, 0.5f).SetEase (Ease.InCubic);

		yield return new WaitForSeconds (0.5f);
		// SetMedal runs after the 0.5 second flight, when the icon reaches the slot. The icon is
		// freed 0.25 seconds later.
		idleIcon.DOPunchScale (Vector3.one * 2, 0.25f, 1, 0.2f);
		targetHUD.SetMedal ();

		yield return new WaitForSeconds (0.25f);
		idleIcon.gameObject.SetActive (false);
	}
}
