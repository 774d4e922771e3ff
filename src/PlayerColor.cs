/*
 * Tints this renderer with a player's translucent color and the dirc renderer with the same color
 * at alpha 0.5. The player is chosen by the parent Stats' index in PlayerStatus. Indices 0 to 3
 * give fixed colors and any other index gives white, in both lookups. On death, this renderer
 * fades to clear over one second and then deactivates its object.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerColor : MonoBehaviour {
	public Renderer dirc;
	public static Color GetColor(int index)
	{
		switch(index)
		{
		case 0:
			return new Color (1, 0, 0, 0.7f);
		case 1:
			return new Color (0.16f, 0, 0.71f, 0.7f);
		case 2:
			return new Color (0, 0.82f, 0, 0.7f);
		case 3:
			return new Color(1, 0.82f, 0, 0.7f);
		}
		return Color.white;
	}

	public static Color GetBrightColor(int index)
	{
		switch(index)
		{
		case 0:
			return Color.red;
		case 1:
			return Color.blue;
		case 2:
			return Color.green;
		case 3:
			return Color.yellow;
		}
		return Color.white;
	}

	// Use this for initialization
	void Start () {
		var stat = GetComponentInParent<Stats> ();
		stat.dieEvent += DisableColorRing;
		// An index outside 0 to 3 falls through to white.
		int index = PlayerStatus.instance.FindPlayerIndex (stat);
		Renderer r = GetComponent<Renderer> ();
		Color c = GetColor (index);
		r.material.SetColor ("_Color", c);
		// Color is a struct, so changing alpha here does not alter the color already set on this
		// renderer.
		c.a = 0.5f;
		dirc.material.SetColor ("_Color", c);
	}

	void DisableColorRing(Stats stat, Stats attacker)
	{
		// Deactivation waits for OnComplete so the fade finishes first.
		GetComponent<Renderer> ().material.DOColor (Color.clear, 1.0f).OnComplete (() => {
			gameObject.SetActive(false);
				});
	}
}
