/*
 * Triggering sets the named bool on the cutscene animator to true.
 */
using UnityEngine;

public class CutsceneBoolEvent : EventObject {
    public Animator cutscene;
    public string boolName;

    public override void TriggerEvent() {
        cutscene.SetBool(boolName, true);
    }
}
