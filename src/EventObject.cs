using UnityEngine;

/// <summary>
/// A room event: fires TriggerEvent once every trigger in triggers is triggered. Subclasses set
/// alreadyHappened when they start firing and triggered when they are done.
/// </summary>
public class EventObject : TriggerObject {

    public bool alreadyHappened = false;
    public bool ignoreGamePause = false;

    public virtual void TriggerEvent()
    {
    }

    public virtual void Update()
    {
        if ((Pause.isGamePaused && !ignoreGamePause) || alreadyHappened)
            return;

        foreach (TriggerObject other in triggers)
        {
            if (!other.triggered)
                return;
        }
        TriggerEvent();
    }

    public override void Reset()
    {
        base.Reset();
        alreadyHappened = false;
    }
}
