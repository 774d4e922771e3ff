/*
 * Turns one Rewired player's input into Actor animation parameters and movement each frame, and
 * tracks which nearby interactable the character should show and use. Assigning playerInput binds
 * the input source, hooks damage rumble and swaps in the chosen character model; Start deactivates
 * any character left unassigned. Other objects report contact through TouchListener and
 * DetatchListener, Update prunes and sorts that list, and its first entry drives the
 * TouchInteractable and StopTouchInteractable events and the Use button.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using DDDControl;
using System.Linq;
/// <summary>
/// Pair of an interactable and the behaviour that reported it; only code in this assembly can
/// construct one.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 First { get; private set; }
    public T2 Second { get; private set; }
    internal Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
}

public class PlayerControl : MonoBehaviour
{
    public const float grabTime = 0.5f;

    /// <summary>
    /// -1 means no player is assigned.
    /// </summary>
    private int _playerInput = -1;

    private Rewired.Player input;
    public System.Action<IShowingText> TouchInteractable;
    public System.Action StopTouchInteractable;

    public System.Action StartGrap;
    public System.Action StopGrap;

    private Actor actor;

    /// <summary>
    /// Touched interactables; once Update has sorted them, index 0 is the current target.
    /// </summary>
    List<Tuple<IShowingText, MonoBehaviour>> interactList = new List<Tuple<IShowingText, MonoBehaviour>>();
    MonoBehaviour lastTouched;

    public int playerInput
    {
        get { return _playerInput; }
        // Must be assigned before Start runs, as PlayerSpawner does right after instantiation, or
        // Start deactivates the object. Any existing first child of the body placeholder is
        // destroyed and replaced by the character prefab.
        set {
            _playerInput = value;
            if (value != -1)
            {
                Player target = PlayerManager.GetPlayer(value);
                input = target.control;

                // Damage rumble is hooked only when the first joystick supports vibration.
                if (input.controllers.joystickCount != 0 && input.controllers.Joysticks[0].supportsVibration)
                {
                    this.GetComponent<Stats>().damageEvent += this.Rumble;
                }

                BodyPlaceholder body = this.GetComponentInChildren<BodyPlaceholder>();
                if (body.transform.childCount != 0)
                {
                    Destroy(body.transform.GetChild(0).gameObject);
                }
                int charID = target.characterIndex;

                // The prefab path ends with the character index, e.g. index 2 loads
                // Prefabs/Characters/2.
                GameObject instance = Instantiate<GameObject>(Resources.Load("Prefabs/Characters/" + charID) as GameObject);
                instance.transform.SetParent(body.transform, false);
                
                instance.transform.localPosition = Vector3.zero;
            }
        }
    }

    void Start()
    {
        if (_playerInput == -1)
        {
            this.gameObject.SetActive(false);
            return;
        }
        actor = GetComponent<Actor>();
    }
    void Update()
    {
        // While paused, the held-state animator flags are cleared so the character does not stay
        // walking, guarding, charging or using.
        if (Pause.isGamePaused)
        {
            actor.SetBool("walking", false);
            actor.SetBool("defense", false);
            actor.SetBool("charge", false);
            actor.SetBool("use", false);
            return;
        }

        if (playerInput == -1)
            return;

        Vector2 _direction = input.GetAxis2D("Horizontal", "Vertical");
        float _speed = _direction.magnitude;
        // Stick magnitude can exceed 1 on diagonals, e.g. (1, 1) gives 1.41, so it is clamped to
        // 0..1.
        actor.currentSpeedMultiplier = Mathf.Clamp(_speed,0,1);
        // Set when any action starts this frame; it blocks the walking flag below.
        bool isUsingMotion = false;

        if (input.GetButtonDown("Attack"))
        {
            actor.SetTrigger("attack");
            // Attack and Evade clear each other's pending trigger; if both are pressed in one
            // frame, the Evade block runs last, so the roll is kept.
            actor.anim.ResetTrigger("roll");
            isUsingMotion = true;
        }

        if (input.GetButtonDown("Smash"))
        {
            actor.SetBool("charge", true);
            isUsingMotion = true;
        }
        else if (input.GetButtonUp("Smash"))
        {
            actor.SetBool("charge", false);
        }

        if (input.GetButtonDown("Evade"))
        {
            actor.SetBool("defense", true);
            actor.anim.ResetTrigger("attack");
            actor.SetTrigger("roll");
            isUsingMotion = true;
        }
        else if (input.GetButtonUp("Evade"))
        {
            actor.SetBool("defense", false);
        }

        if (input.GetButtonDown("Use"))
        {
            // Use activates a usable interactable first; only when there is none does it drink a
            // potion, and only if one is left.
            if (touchedInteractable != null && isInteractable(touchedInteractable))
            {
                ActivateInteractable();
            }
            else if(GetComponent<ItemSlot>().inventory.potionCount > 0)
            {
                actor.SetTrigger("usePotion");
                actor.SetBool("use", true);
                isUsingMotion = true;
            }
        }
        else if (input.GetButtonUp("Use"))
        {
            actor.SetBool("use", false);
        }
        
        if (input.GetButtonDown("NextItem"))
        {
            GetComponent<ItemSlot>().ToNextItem();
            actor.SetTrigger("swapWeapon");
        }
        if (_speed > 0)
        {
            // Walking is shown only if no action started this frame and the animator's attack and
            // swapWeapon flags are off, but the direction still follows the stick.
            if (!isUsingMotion && !actor.anim.GetBool("attack") && !actor.anim.GetBool("swapWeapon"))
            {
                actor.SetBool("walking", true);
            }
            else
            {
                actor.SetBool("walking", false);
            }
            actor.direction = _direction.normalized;
        }
        else
        {
            actor.SetBool("walking", false);
            // With no stick input, the actor keeps facing its current direction.
            actor.direction = actor.currentDirection;
        }
        // Drops entries whose reporter was destroyed or deactivated, then sorts by
        // OrderInteractEnumerable so index 0 is the preferred target.
        interactList.RemoveAll(i => (i.Second == null || !i.Second.gameObject.activeInHierarchy));
        interactList = interactList.OrderBy(OrderInteractEnumerable).ToList();

        // These events are raised every frame, not only when the target changes.
        if (whatTouchedThis != null)
            TouchInteractable.Invoke(touchedInteractable);
        else
            StopTouchInteractable.Invoke();

        lastTouched = whatTouchedThis;
    }
    bool isInteractable(IShowingText target)
    {
        // An IInteractableOrNot decides through its flag; any other target counts only if it
        // implements Iinteractable.
        return (target is IInteractableOrNot && (target as IInteractableOrNot).isInteractable)
                || (!(target is IInteractableOrNot) && target is Iinteractable);
    }

    float OrderInteractEnumerable(Tuple<IShowingText, MonoBehaviour> tuple)
    {
        float distance = Vector2.SqrMagnitude(tuple.Second.transform.position - transform.position);
        // Non-usable targets weigh four times their squared distance: a usable one at squared
        // distance 3 scores 3 and beats a non-usable one at 1, which scores 4.
        int weight = isInteractable(tuple.First) ? 1 : 4;
        return distance * weight;
    }

    IShowingText touchedInteractable
    {
        get
        {
            if (interactList.Count == 0)
                return null;
            else
                return interactList[0].First;
        }
    }

    MonoBehaviour whatTouchedThis
    {
        get
        {
            if (interactList.Count == 0)
                return null;
            else
                return interactList[0].Second;
        }
    }

    public void TouchListener(IShowingText interactable, MonoBehaviour caller)
    {
        // Duplicates are not checked, so the same caller can be added more than once.
        interactList.Add(new Tuple<IShowingText, MonoBehaviour>(interactable, caller));
    }
    public void DetatchListener(MonoBehaviour caller)
    {
        // Removes only the first entry for the caller, then refreshes the events at once without
        // re-sorting.
        int foundIndex = interactList.FindIndex(p => p.Second == caller);
        if (foundIndex != -1)
        {
            interactList.RemoveAt(foundIndex);
        }
        if (interactList.Count == 0)
            StopTouchInteractable.Invoke();
        else
            TouchInteractable.Invoke(touchedInteractable);
    }

    /// <summary>
    /// Reached only after Update has checked isInteractable on the current target.
    /// </summary>
    void ActivateInteractable()
    {
        (touchedInteractable as Iinteractable).Activate(this);
        if(StopTouchInteractable != null)
            StopTouchInteractable.Invoke();
    }

    void Rumble(Actor actor, float damage)
    {
        // The damage amount is not used; any damage gives the same vibration.
        input.controllers.Joysticks[0].SetVibration(1, 0, 0.5f, 0.5f);
    }

    public void AttackRumble()
    {
        // Same guard as in the setter, so nothing happens without a vibrating first joystick.
        if (input.controllers.joystickCount != 0 && input.controllers.Joysticks[0].supportsVibration)
        {
            input.controllers.Joysticks[0].SetVibration(0, 0.5f, 0.1f, 0.1f);
        }
    }

    void OnDisable()
    {
        // Removing a handler that was never added has no effect, which covers characters without
        // vibration.
        GetComponent<Stats>().damageEvent -= Rumble;
    }
}
