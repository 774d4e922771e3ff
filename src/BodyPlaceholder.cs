/*
 * Component with empty Start and Update; attaching it adds no behaviour.
 */
using DDDControl;
using DG.Tweening;
using UnityEngine;

public class BodyPlaceholder : MonoBehaviour {

    void Start () {
    }

    void Update () {

    }

}
