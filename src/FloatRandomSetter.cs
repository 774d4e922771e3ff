using UnityEngine;

/// <summary>
/// 요구사항 : 없음 <br></br>
/// 상세 :2개의 float타입 값을 받아, 그 사이의 값으로 랜덤 설정한다.
/// </summary>
public class FloatRandomSetter : StateMachineBehaviour {
    public string parameterName;

    public float min;

    public float max;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The float overload of Random.Range includes both min and max. A new value is drawn on
        // every entry into the state.
        animator.SetFloat(parameterName, Random.Range(min, max));
    }
}
