/*
 * Picks one clip at random, since Range's int maximum is exclusive.
 */
using UnityEngine;

public class AudioClipSet : ScriptableObject {
    public AudioClip[] clips;

    public AudioClip GetClip () {
        return clips[Random.Range (0, clips.Length)];
    }
}
