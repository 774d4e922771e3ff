/*
 * Each enable plays a clip from clipSet through the sibling AudioSource.
 */
using UnityEngine;

public class SwitchSound : MonoBehaviour {

	public AudioClipSet clipSet;

	void OnEnable()
	{
		var s = GetComponent<AudioSource> ();
		s.clip = clipSet.GetClip ();
		s.Play ();
	}

}
