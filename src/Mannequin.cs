/*
 * Builds a display figure. It replaces the placeholder's body with the character prefab numbered
 * by number, gives it the named weapon, and lets its animation be frozen or resumed.
 */
using UnityEngine;

public class Mannequin : MonoBehaviour
{
    public int number = 0;
    public string weapon;

    Animator anim;

    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
        var placeholder = GetComponentInChildren<BodyPlaceholder>();
        // Only the placeholder's first child is removed.
        if (placeholder.transform.childCount != 0) Destroy(placeholder.transform.GetChild(0).gameObject);
        var go = Instantiate(Resources.Load("Prefabs/Characters/" + number) as UnityEngine.GameObject);
        go.transform.SetParent(placeholder.transform);
        go.transform.localPosition = Vector3.zero;
        // Sets the local rotation to the instance's world rotation, which is the prefab's own
        // orientation, now applied relative to the placeholder.
        go.transform.localRotation = go.transform.rotation;
        gameObject.SendMessage("SetWeapon", new Weapon(weapon, 0));
    }

    public void StartAnimation()
    {
        anim.speed = 1f;
    }

    public void StopAnimation()
    {
        // A speed of 0 freezes the current pose.
        anim.speed = 0f;
    }
}
