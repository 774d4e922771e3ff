/*
 * Shows or hides objectToShow by tweening its local z between 0 and 4.1, playing any attached
 * AudioSource. Without reverse, firing raises the object and enables this collider, and Reset
 * sinks it again; with reverse, the two roles swap.
 */
using UnityEngine;
using DG.Tweening;

public class ShowUpEvent : EventObject {

    public GameObject objectToShow;
    public bool reverse;

    public override void TriggerEvent () {
        alreadyHappened = true;
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
            source.Play();
        if (reverse) {
            // In reverse mode, OnTweenEnd sets triggered after one second, before the 1.5 s sink
            // finishes and deactivates the object.
            objectToShow.transform.DOLocalMoveZ(4.1f, 1.5f).SetEase(Ease.OutBounce).OnComplete(() => objectToShow.SetActive(false));
            Invoke("OnTweenEnd", 1f);
        }
        else {
            objectToShow.SetActive(true);
            objectToShow.transform.DOLocalMoveZ(0, 1f).SetEase(Ease.OutElastic);
            GetComponent<Collider2D>().enabled = true;
            alreadyHappened = true;
            triggered = true;
        }
	}

    public override void Reset() {
        // Reset does nothing if the event has neither fired nor marked itself happened.
        if (!triggered && !alreadyHappened)
            return;
        base.Reset();
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
            source.Play();
        if (reverse) {
            CancelInvoke("OnTweenEnd");
            // Killing running tweens stops a pending sink from deactivating the object after it
            // has been raised again.
            objectToShow.transform.DOKill();
            objectToShow.SetActive(true);
            objectToShow.transform.DOLocalMoveZ(0, 1f).SetEase(Ease.OutElastic);
            GetComponent<Collider2D>().enabled = true;
        }
        else {
            objectToShow.SetActive(true);
            objectToShow.transform.DOLocalMoveZ(4.1f, 1.5f).SetEase(Ease.OutBounce).OnComplete(() => objectToShow.SetActive(false));

            Invoke("OnResetEnd", 1f);
        }
    }

    private void OnTweenEnd() {
        triggered = true;
        GetComponent<Collider2D>().enabled = false;
    }

    private void OnResetEnd() {
        GetComponent<Collider2D>().enabled = false;
    }
}
