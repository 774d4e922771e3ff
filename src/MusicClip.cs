/*
 * Serializable pairing of a name with a Unity AudioClip asset.
 */
using System;
using UnityEngine;

[Serializable]
public struct MusicClip
{
    public string name;
    public AudioClip clip;
}
