using UnityEngine;

/// <summary>
/// Plays authored ReservedAction steps through actor on state enter, on every update, and on exit.
/// </summary>
public class ReservedActionBehaviour : ReservedActionPlayer
{
    public ReservedAction[] OnEnter;
    public ReservedAction[] OnUpdate;
    public ReservedAction[] OnExit;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Play(OnEnter, animator);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Play(OnUpdate, animator);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Play(OnExit, animator);
    }

    void Play(ReservedAction[] actions, Animator animator)
    {
        if (actions == null)
            return;

        try
        {
            foreach (var action in actions)
                PlayAction(action, animator);
        }
        // Out of stamina: the rest of the list is skipped, the actor has already been told.
        catch (StaminaFailure) { }
    }
}
