/*
 * Plays initialClip once and, the first time the source stops, switches to secondClip.
 * PlaySecondMusic makes this the shared MusicManager and switches to secondClip early.
 * firstClipEnd keeps the switch from happening twice.
 */
using UnityEngine;

public class TitleMusicManager : MusicManager
{
    bool firstClipEnd = false;
    public string secondClip;

    protected override void Start()
    {
        PlayOnce(initialClip);
    }

    protected override void Update()
    {
        base.Update();
        if(!firstClipEnd && !source.isPlaying)
        {
            firstClipEnd = true;
            MusicManager.SetMusic(secondClip);
        }
    }

    public void PlaySecondMusic()
    {
        MusicManager._instance = this;
        var manager = instance as TitleMusicManager;
        if (manager.firstClipEnd) return;
        manager.firstClipEnd = true;
        MusicManager.SetMusic(manager.secondClip);
    }
}
