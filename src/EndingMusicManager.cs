/*
 * Forwards a name to MusicManager's static one-shot playback through an instance method.
 */
using UnityEngine;

public class EndingMusicManager : MusicManager{
	public void Play(string toPlay)
	{
		MusicManager.PlayOnce (toPlay);
	}
}
