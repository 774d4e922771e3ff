/*
 * Plays background music through one AudioSource, choosing clips by name from the clips array and
 * picking one at random when several entries share a name. Static methods reach the object through
 * instance, which Awake sets and a scene lookup fills otherwise. Start plays initialClip, or else
 * a clip named after the current floor.
 */
using System;
using System.Linq;
using UnityEngine;

using DG.Tweening;

public class MusicManager : MonoBehaviour
{
	public MusicClip[] clips;
	public string initialClip;
	protected static MusicManager _instance;

	public static MusicManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindInstance();
			}
			return _instance;
		}
	}

	private static MusicManager FindInstance()
	{
		// FindObjectsOfTypeAll also returns inactive objects. When it finds none, the instance
		// getter throws.
		MusicManager[] instanceList = Resources.FindObjectsOfTypeAll<MusicManager>();
		if(instanceList.Length == 0)
		{
			throw new Exception("Music Manager is not set");
		}
		return instanceList[0];
	}

	protected AudioSource source;

	private void Awake()
	{
		_instance = this;
		source = GetComponent<AudioSource>();
	}

	protected virtual void Start()
	{
		SetInitialMusic();
	}
	protected virtual void Update()
	{
		transform.position = Camera.main.transform.position;
	}

	public static void SetPlaySpeed(float spd)
	{
		instance.source.pitch = spd;
	}
	public static void StopMusic()
	{
		instance.source.Stop();
	}

	public static void PlayOnce(string musicToPlay)
	{
		instance.source.loop = false;
		// Ordering by a random key shuffles the entries that share the name. If no entry matches,
		// First throws.
		instance.source.clip = instance.clips.Where(c => c.name == musicToPlay).OrderBy(o => UnityEngine.Random.Range(0f,1f)).First().clip;
		instance.source.Play();
	}

	public static void FadeOutMusic()
	{
		instance.source.DOFade(0, 2).OnComplete(() => {
			instance.source.Stop();
			instance.source.volume = 0.5f;
			});
	}
	public static void SetMusic(string musicToPlay)
	{
		// Killing with completion fires a running fade's OnComplete, so the volume is back at 0.5
		// before the new clip plays.
		instance.source.DOKill(true);
		instance.source.loop = true;
		instance.source.clip = instance.clips.Where(c => c.name == musicToPlay).OrderBy(o => UnityEngine.Random.Range(0f, 1f)).First().clip;
		instance.source.Play();
	}

	public static void SetInitialMusic()
	{
		if (!string.IsNullOrEmpty(instance.initialClip))
		{
			SetMusic(instance.initialClip);
		}
		else
		{
			var clipEnum = instance.clips.Where(c => c.name == FloorManager.instance.currentFloorName);
			if (clipEnum.Any())
			{
				SetMusic(clipEnum.First().name);
            }
		}
	}
}
