using UnityEngine;

/// <summary>
/// 요구사항 : 없음 <br></br>
/// 상세 : 상자를 여는 이벤트 
/// 특정시간 후 회전함
/// </summary>
public class BoxOpenEvent : EventObject {
    public GameObject lid; // 상자의 뚜껑

    public override void TriggerEvent() {
        iTween.RotateTo(lid, iTween.Hash("time", 1.0f, "rotation", Vector3.left * 130.0f, "easetype",
            iTween.EaseType.easeOutBounce, "islocal", true));
        // The flags are set 0.3 s in, while the 1 s lid swing is still playing.
        Invoke("OnTweenEnd", 0.3f);
    }

    private void OnTweenEnd() {
        alreadyHappened = true;
        triggered = true;
    }
}
