/*
 * Plays the AudioSource if there is one and slides the door 4 units along local forward over 3
 * seconds with iTween. When the tween ends, it marks the event triggered and deactivates the
 * object.
 */
using UnityEngine;

public class KeyDoorOpenEvent : EventObject {

    public override void TriggerEvent()
    {
        // alreadyHappened is set at once, while triggered waits for OnTweenComplete, so the two
        // differ for the 3 seconds of the slide.
        alreadyHappened = true;
        Debug.Log("keyDoor Triggered");


        AudioSource audio = GetComponent<AudioSource>();
        if(audio != null)
        {
            audio.Play();
        }
        iTween.MoveTo(gameObject, iTween.Hash(
                                                "time", 3f,
                                                "position", Vector3.forward * 4f + transform.localPosition,
                                                "easetype", iTween.EaseType.linear,
                                                "islocal", true, 
                                                "oncompletetarget", gameObject,
                                                "oncomplete", "OnTweenComplete"
                                                ));


    }

    void OnTweenComplete()
    {
        triggered = true;
        gameObject.SetActive(false);
    }
}
