/*
 * Serializable cutscene step that pairs an action kind with a string message.
 */
using System;

[Serializable]
public struct CutsceneElement
{
    public CutsceneElement.Action action;
    public string message;

    /// <summary>
    /// Each action has an explicit integer, and Unity stores enums by that integer, so reordering
    /// or inserting members must keep the existing numbers.
    /// </summary>
    public enum Action
    {
        PullCamera = 0,
        ReturnCamera = 1,
        FreezeAllCharacter = 2,
        DefrostAllCharacter = 3,
        ShowDialogue = 4,
        ClearDialogue = 5,
        AllowInput = 6,
        SetTrigger = 7,
        UpdateCamera = 8,
        SetAnimationTrigger = 9,
        StopMusic = 10,
        StartMusic = 11,
        FadeOutMusic = 12,
        SetSkippable = 13,
        SetUnskippable = 14
    }
}
