/*
 * After triggering, keeps this object at the target's X and Y each frame while holding its own Z.
 */
using UnityEngine; 

public class PositionSnapEvent : EventObject {
    public Transform target;

    public override void TriggerEvent()
    {
        triggered = true;
        alreadyHappened = true;
    }

    public override void Update()
    {
        // With no target the component disables itself, which stops further Update calls.
        if(target == null)
        {
            enabled = false;
            return;
        }

        if (alreadyHappened)
        {
            
            var z = transform.position.z;
            var vec = target.position;
            vec.z = z;
            transform.position = vec;
        }
        else
        {
            base.Update();
        }
    }
}
