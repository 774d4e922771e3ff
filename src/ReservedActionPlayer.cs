/*
 * Base class for animator state behaviours that carry out scripted actions on an Actor. Each
 * ReservedAction names one event together with a numeric and a string argument. PlayAction maps
 * that event onto an Actor call or an Animator change. Subclasses call PlayAction with their own
 * actions and must set actor first.
 */
using System;
using UnityEngine;


public abstract class ReservedActionPlayer : StateMachineBehaviour
{
    /// <summary>
    /// Unity serializes enum fields as their integer values, so inserting or reordering members
    /// changes which event saved ReservedAction data refers to.
    /// </summary>
    [Serializable]
    public enum AnimationEvents
    {
        SetDirection,
        SetImmovable,
        SetMovable,
        SetFloat,
        Accelerate,
        Forward,
        SideStep,
        Backward,
        SetNewSidestepDirection,
        TurnDirection,
        CoolDown,
        SetBool,
        SwapWeapon,
        StaminaConsume,
        Defense,
        StaminaConsumeUpdate,
        ReservedStaminaConsume,
        ItemConsume,
        ResetTrigger,
        StopSound
    }



    /// <summary>
    /// Which of EventValue and EventString is read depends on the event; many events ignore one or
    /// both.
    /// </summary>
    [Serializable]
    public struct ReservedAction
    {
        public AnimationEvents AnimationEvent;
        public float EventValue;
        public string EventString;

        public ReservedAction(AnimationEvents ev, float val, string str)
        {
            AnimationEvent = ev;
            EventValue = val;
            EventString = str;
        }
    }

    public Actor actor;

    protected void PlayAction(ReservedAction act, Animator anim)
    {
        // Without an actor every event is skipped, including CoolDown, which touches only the
        // animator.
        if (actor == null)
            return;

        switch (act.AnimationEvent)
        {
            case AnimationEvents.Accelerate: actor.Accelerate(act.EventValue); break;
            case AnimationEvents.SetDirection: actor.SetDirection(); break;
            // SetImmovable, SetMovable and ItemConsume are accepted but perform nothing.
            case AnimationEvents.SetImmovable: break;
            case AnimationEvents.SetMovable: break;
            case AnimationEvents.SetFloat: actor.SetFloat(act.EventString, act.EventValue); break;
            case AnimationEvents.Forward:
                // The string "currentSpeed" selects the multiplier variant of Forward, with
                // EventValue as its argument.
                if (act.EventString == "currentSpeed")
                    actor.ForwardWithMultiplier(act.EventValue);
                else
                    actor.Forward(act.EventValue);
                break;
            case AnimationEvents.SideStep: actor.SideStep(act.EventValue); break;
            case AnimationEvents.Backward: actor.Backward(act.EventValue); break;
            case AnimationEvents.SetNewSidestepDirection: actor.SetNewSidestepDirection(); break;

            case AnimationEvents.TurnDirection: actor.TurnDirection(act.EventValue); break;
            case AnimationEvents.CoolDown:
                // Lowers the named animator float by this frame's time; at 60 fps, 0.5 drops to
                // about 0.483 per call, and the value is not clamped at zero.
                float val = anim.GetFloat(act.EventString) - Time.deltaTime;
                anim.SetFloat(act.EventString, val);
                break;
            // Any nonzero EventValue sets the bool to true.
            case AnimationEvents.SetBool: actor.SetBool(act.EventString, act.EventValue != 0f); break;
            case AnimationEvents.SwapWeapon: actor.SwapWeapon(); break;
            case AnimationEvents.StaminaConsume: actor.StaminaConsume(act.EventValue); break;
            case AnimationEvents.Defense: actor.Defense(act.EventValue); break;
            case AnimationEvents.StaminaConsumeUpdate: actor.StaminaConsumeUpdate(act.EventValue); break;
            // Requires an ItemSlot component on the actor's object.
            case AnimationEvents.ReservedStaminaConsume: actor.GetComponent<ItemSlot>().ReservedStaminaConsume(); break;
            case AnimationEvents.ItemConsume: break;
            case AnimationEvents.ResetTrigger: actor.anim.ResetTrigger(act.EventString); break;
            case AnimationEvents.StopSound: actor.anim.GetComponent<AudioSource>().Stop(); break;
        }
    }
}
