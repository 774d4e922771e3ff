using UnityEngine;

/// <summary>
/// 특정 시간 이상 물리엔진에 적용을 받지 못하는 경우 삭제함
/// </summary>
public class DestroyNotSleep : MonoBehaviour {
    void Start() {
        // Checks five seconds after Start. Any child Rigidbody still awake then is destroyed
        // together with its GameObject.
        Invoke("DestroyAfter3s", 5.0f);
    }

    private void DestroyAfter3s() {
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (var body in bodies) {
            if (!body.IsSleeping())
                Destroy(body.gameObject);
        }
    }
}
