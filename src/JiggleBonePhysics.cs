using UnityEngine;
/// <summary>
/// 요구사항 : Rigidbody 컴포넌트
/// 상세 : 파트가 물리적 법칙에 따라 거동한다
/// </summary>
public class JiggleBonePhysics : MonoBehaviour {
    private Rigidbody body;
    private Vector3 prevPosition = Vector3.zero;
    private Vector3 prevVelocity = Vector3.zero;

    void Start() {
        body = GetComponent<Rigidbody>();
        prevPosition = transform.parent.position;
    }

    /// <summary>
    /// Pushes the body against the parent's acceleration, taken from the change of velocity between
    /// physics steps, so the part swings back when the parent speeds up or stops.
    /// </summary>
    void FixedUpdate() {
        // Paused frames have zero deltaTime and would divide by zero below.
        if (Time.deltaTime == 0f) {
            return;
        }

        Vector3 position = transform.parent.position;
        Vector3 velocity = (position - prevPosition) / Time.deltaTime;
        Vector3 acceleration = (velocity - prevVelocity) / Time.deltaTime;

        body.AddForce(-acceleration * body.mass);
        prevPosition = position;
        prevVelocity = velocity;
    }
}
