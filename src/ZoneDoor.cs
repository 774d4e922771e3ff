/*
 * Slides the door to local z 4 over two seconds at constant speed, playing any attached sound,
 * then deactivates the door.
 */
using UnityEngine;
using DG.Tweening;

public class ZoneDoor : MonoBehaviour {

    public int zoneIndex;
    public void OpenDoor() {
        transform.DOLocalMoveZ(4, 2f).SetEase(Ease.Linear).OnComplete(DisableSelf);
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
            source.Play();
    }

    private void DisableSelf() {
        gameObject.SetActive(false);
    }
}
