/*
 * Moves a bridge between two poses with iTween and keeps this object's 2D collider, and an
 * optional companion object, in step with it. With reverse off, triggering swings the bridge to
 * zero rotation and switches the collider off only a second later. Reset then swings it back to
 * -70 degrees about local x and switches the collider on at once. With reverse on, the two
 * directions swap. While the box collider is enabled, FixedUpdate pushes overlapping bodies on the
 * wall layer out along the bridge's local y.
 */
using UnityEngine;

/// <summary>
/// 다리 이벤트 컴포넌트
/// 이벤트 발생 시 reverse 속성값이 true 이면 즉시 다리의 컬라이더를 활성화한다.
/// 아니면 특정 시간 이후 다리의 컬라이더를 비활성화한다.
/// 컬라이더와 함께 activeWithCollider 속성에 연결된 오브젝트를 활성화/비활성화할 수 있다.
/// </summary>
public class BridgeEvent : EventObject {
    public GameObject bridge; // 리버스가 Off 일 때는 모양이 바뀔 다리 오브젝트, 리버스가 On 일 때는 닫힐 다리 오브젝트
    public bool reverse; // On 발동 시 닫히는 다리
    public GameObject activeWithCollider; // 컬라이더 활성화시 같이 활성화될 오브젝트
    public float pushSpeed = 5.0f;

    public override void TriggerEvent() {
        alreadyHappened = true;
        Debug.Log("Brigde Triggered");
        AudioSource audio = GetComponent<AudioSource>();
        if (audio != null) {
            audio.Play();
        }

        // Reverse closes the bridge: the collider is on before the tween starts, and both flags
        // are set at once instead of after a delay.
        if (reverse) {
            GetComponent<Collider2D>().enabled = true;
            if (activeWithCollider != null) {
                activeWithCollider.SetActive(true);
            }

            iTween.RotateTo(bridge, iTween.Hash("time", 1.5f, "rotation", Vector3.left * 70.0f, "easetype",
                iTween.EaseType.easeOutElastic, "islocal", true));
            alreadyHappened = true;
            triggered = true;
        } else {
            iTween.RotateTo(bridge, iTween.Hash("time", 1.0f, "rotation", Vector3.zero, "easetype",
                iTween.EaseType.easeOutBounce, "islocal", true));
            // The one-second delay matches the tween time, so the collider stays solid until the
            // bridge has finished swinging.
            Invoke("OnTweenEnd", 1);
        }
    }

    public override void Reset() {
        Debug.Log("Brigde Reset Triggered");
        // There is nothing to undo if the event never fired.
        if (!triggered && !alreadyHappened)
            return;

        base.Reset();
        AudioSource audio = GetComponent<AudioSource>();
        if (audio != null) {
            audio.Play();
        }

        if (!reverse) {
            // Drops a pending collider switch-off, so that a late OnTweenEnd does not undo a reset
            // made within a second of triggering.
            CancelInvoke("OnTweenEnd");
            GetComponent<Collider2D>().enabled = true;
            if (activeWithCollider != null) {
                activeWithCollider.SetActive(true);
            }
            iTween.RotateTo(bridge, iTween.Hash("time", 1.5f, "rotation", Vector3.left * 70.0f, "easetype",
                iTween.EaseType.easeOutElastic, "islocal", true));
            base.Reset();
        } else {
            iTween.RotateTo(bridge, iTween.Hash("time", 1f, "rotation", Vector3.zero, "easetype",
                iTween.EaseType.easeOutBounce, "islocal", true));
            Invoke("OnResetEnd", 1);
        }
    }

    private void FixedUpdate() {
        BoxCollider2D collider = GetComponent<BoxCollider2D>();
        if (!collider.enabled) {
            return;
        }
        int layermask = LayerMask.GetMask("CollideWalls");
        var overlaps = Physics2D.OverlapAreaAll(collider.bounds.min,
            collider.bounds.max, layermask);
        foreach (Collider2D c in overlaps) {
            Vector3 cPos = c.transform.position;
            Vector3 cPosLocal = transform.InverseTransformPoint(cPos);
            // Bodies above the collider's centre in local y are pushed up and the others down.
            // With pushSpeed 5 and a 0.02 s step, that is 0.1 local units per step.
            if (cPosLocal.y > collider.offset.y) {
                cPosLocal.y += pushSpeed * Time.fixedDeltaTime;
            } else {
                cPosLocal.y -= pushSpeed * Time.fixedDeltaTime;
            }
            c.transform.position = transform.TransformPoint(cPosLocal);
        }
    }

    private void OnTweenEnd() {
        triggered = true;
        GetComponent<Collider2D>().enabled = false;
        if (activeWithCollider != null) {
            activeWithCollider.SetActive(false);
        }
    }

    private void OnResetEnd() {
        GetComponent<Collider2D>().enabled = false;
        if (activeWithCollider != null) {
            activeWithCollider.SetActive(false);
        }
    }
}
