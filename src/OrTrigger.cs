/*
 * Set while any prerequisite is set and cleared when none is. With no prerequisites it keeps its
 * current value.
 */
using UnityEngine;

public class OrTrigger : TriggerObject {
	public void Update()
	{
		if (triggers.Count == 0)
			return;

		foreach (TriggerObject other in triggers) {
			if(other.triggered)
			{
				triggered = true;
				return;
			}
		}
		triggered = false;
	}

	public override void Reset()
	{
		base.Reset ();
        if (triggers == null)
            return;
		if (triggers.Count != 0) {
			foreach (TriggerObject other in triggers) {
				other.Reset();
			}
		}
	}
}
