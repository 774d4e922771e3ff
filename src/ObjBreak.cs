/*
 * Replaces the object with a broken copy at the end of the frame after triggering. The copy is
 * spawned at the same position and rotation and parented to the enclosing room, if there is one.
 * The original's children and 2D colliders are turned off, while the object itself stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 오브젝트를 부수는 이벤트. 부수는 오브젝트가 대체되는 브리핑 프리펩이 필요함
/// </summary>
public class ObjBreak : EventObject {
    public GameObject brokenObject;

    public override void TriggerEvent() {
        alreadyHappened = true;
        StartCoroutine(SwapObject());
    }

    private IEnumerator SwapObject() {
        yield return new WaitForEndOfFrame();
        GameObject brokenCopy = GameObject.Instantiate(brokenObject,
            gameObject.transform.position, gameObject.transform.rotation);
        RoomComponent room = GetComponentInParent<RoomComponent>();
        if (room != null)
            brokenCopy.transform.SetParent(room.transform);

        for (int i = 0; i < transform.childCount; ++i)
            transform.GetChild(i).gameObject.SetActive(false);

        var colliders = GetComponents<Collider2D>();
        foreach (var collider in colliders) {
            collider.enabled = false;
        }
    }
}
