/*
 * When an animator state is entered, snaps the actor's Z rotation toward actor.direction, rounded
 * to the nearest multiple of unitRotation offset by delta.
 */
using UnityEngine;

public class SetRoundedDirection : ReservedActionPlayer
{
    public float unitRotation = 45f;
    private float? revUnitRotation;
    public float delta = 0f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (revUnitRotation == null)
        {
            // The reciprocal is cached on first entry, so later changes to unitRotation only take
            // effect through the multiplication that follows.
            revUnitRotation = 1 / unitRotation;
        }

        Vector2 v = actor.direction;
        float angle = -Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;
        angle -= delta;
        // For example, direction (1, 0.2) gives about -78.7 degrees; -78.7 / 45 = -1.75 rounds to
        // -2, giving -90.
        angle = Mathf.Round(angle * (float)revUnitRotation) * unitRotation;
        actor.transform.rotation = Quaternion.Euler(0, 0, angle + delta);
    }
}
