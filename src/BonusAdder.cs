/*
 * Component with no members; attaching it adds no behaviour.
 */
using BearAnimation;
using DDDControl;
using UnityEngine;

public class BonusAdder : MonoBehaviour {
}
