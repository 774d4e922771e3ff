/*
 * Set only when all prerequisites are set and the watched trigger is not; in every other case it
 * is cleared each frame.
 */
using UnityEngine;

public class NotTrigger : TriggerObject
{
	public TriggerObject trigger;
	public void Update()
	{
		foreach(TriggerObject other in triggers)
		{
			if(!other.triggered)
			{
				triggered = false;
				return;
			}
		}
		if (trigger.triggered)
			triggered = false;
		else
			triggered = true;
	}
}
