/*
 * Scene-view debug drawing that marks 200 random points, sampled from this object's child 2D
 * colliders, as small red cubes on every gizmo pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AreaCalcTest : MonoBehaviour {
    void OnDrawGizmos () {
        Gizmos.color = Color.red;
        var cols = GetComponentsInChildren<Collider2D> ();
        if (cols.Length == 0)
            return;

        for (int i = 0; i < 200; i++) {
            var point = cols.GetRandomPoint (true);
            Gizmos.DrawCube (point, Vector3.one * 0.1f);
        }
    }
}
