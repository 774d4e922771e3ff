/*
 * Base for all triggers: a triggered flag plus a list of prerequisite triggers, which Reset clears
 * recursively along with itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerObject : MonoBehaviour {
	
	public bool triggered = false;
	public List<TriggerObject> triggers = new List<TriggerObject>();
	public virtual void Reset()
	{
		triggered = false;
		if (triggers.Count != 0) {
			foreach (TriggerObject other in triggers) {
				other.Reset();
			}
		}
	}
}
