using UnityEngine;

/// <summary>
/// 시간이 지날 때 마다 float 값이 감소한다.
/// </summary>
public class CoolDown : StateMachineBehaviour {
    public string stateName;

    /// <summary>
    /// Counts the named float down by elapsed seconds on each frame the state runs. It is not
    /// clamped, so it keeps going below zero.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        float val = animator.GetFloat(stateName);
        val -= Time.deltaTime;
        animator.SetFloat(stateName, val);
    }
}
