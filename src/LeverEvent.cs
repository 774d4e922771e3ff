/*
 * Flips a lever: TriggerEvent bounces the stick to local Y rotation 80 and reports triggered after
 * 0.3 seconds. Reset, once the lever has been used, sends it to -35 with an elastic ease.
 */
using UnityEngine;

public class LeverEvent : EventObject {

    public GameObject stick;

    public override void TriggerEvent()
    {
        alreadyHappened = true;

        Debug.Log("Lever Triggered");

        AudioSource audio = GetComponent<AudioSource>();
        if (audio != null)
        {
            audio.Play();
        }

        iTween.RotateTo(stick, iTween.Hash("time", 1f,
                                            "rotation", Vector3.up * 80f,
                                            "easetype", iTween.EaseType.easeOutBounce,
                                            "islocal", true));

        // triggered is set by Invoke after 0.3 seconds, before the one-second rotation finishes.
        Invoke("OnTweenEnd", 0.3f);
    }

    void OnTweenEnd()
    {
        triggered = true;
    }

    public override void Reset()
    {
        Debug.Log("Lever Reset Triggered");
        // A lever that was never pulled ignores Reset, so it neither replays the sound nor moves.
        if (!triggered && !alreadyHappened) return;

        base.Reset();
        AudioSource audio = GetComponent<AudioSource>();
        if (audio != null)
        {
            audio.Play();
        }

        iTween.RotateTo(stick, iTween.Hash("time", 1f,
                                    "rotation", Vector3.down * 35f,
                                    "easetype", iTween.EaseType.easeOutElastic,
                                    "islocal", true));
    }
}
