// - DebugTrigger.cs ~ Trigger Class//
// Press "P" to trigger this one#
using UnityEngine;

public class DebugTrigger : TriggerObject
{
	public void Update()
	{
		foreach(TriggerObject other in triggers)
		{
			if(!other.triggered)
				return;
		}
		if (Input.GetKeyDown (KeyCode.P)) {
			triggered = true;
		}
	}
}
