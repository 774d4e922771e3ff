// Stand-in for UnityEngine's Animator and animator controller: a parameter store and a plain state machine
// read from controller data in the prefab file; nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // The animator controller asset in its plain form (the Animator's `controller` field).
    [Serializable]
    public class AnimatorControllerData
    {
        // kind: "Bool", "Float", "Int" or "Trigger"; value: the default (bools as 0/1). Not named "type":
        // prefab files use that key for an object's class.
        [Serializable]
        public class Parameter { public string name; public string kind = "Trigger"; public float value; }

        // events: methods sent to the GameObject on entry, "Name" or "Name(3)" with an int argument; enable: behaviours on the GameObject (by type name) that the
        // state's clip switches on; after exitTime seconds the state goes on to `next`, if given.
        [Serializable]
        public class State
        {
            public string name;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            public List<string> events = new List<string>();
            public List<string> enable = new List<string>();
            public float exitTime;
            public string next;
        }

        // from: a state name or "Any"; mode: "If", "IfNot", "Equals", "Greater" or "Less" (against value).
        [Serializable]
        public class Transition { public string from = "Any"; public string to; public string parameter; public string mode = "If"; public float value; }

        public List<Parameter> parameters = new List<Parameter>();
        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();
        public string defaultState;
    }

    public class AnimatorControllerParameter
    {
        readonly string _name;

        internal AnimatorControllerParameter(string name) { _name = name; }

        public string name { get { return _name; } }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public AnimatorControllerData controller;
        // Scales the time that counts towards a state's exitTime; 0 holds the state.
        public float speed = 1f;

        Dictionary<string, float> values;
        // This animator's own copies of the controller's behaviours, per state.
        Dictionary<string, StateMachineBehaviour[]> live;
        AnimatorControllerData.State current;
        float stateTime;

        AnimatorControllerData Data { get { return controller ?? (controller = new AnimatorControllerData()); } }

        void Init()
        {
            if (live != null)
                return;
            live = Data.states.ToDictionary(s => s.name, s => s.behaviours.Select(b => Object.Instantiate(b)).ToArray());
            ResetValues();
        }

        void ResetValues()
        {
            values = Data.parameters.ToDictionary(p => p.name, p => p.kind == "Trigger" ? 0f : p.value);
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return Data.parameters.Select(p => new AnimatorControllerParameter(p.name)).ToArray(); }
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            Init();
            return live.Values.SelectMany(b => b).OfType<T>().ToArray();
        }

        float Get(string name)
        {
            Init();
            return values.TryGetValue(name, out float v) ? v : 0f;
        }

        // As in Unity, a parameter the controller does not declare is left alone.
        void Set(string name, float value)
        {
            Init();
            if (values.ContainsKey(name))
                values[name] = value;
        }

        public bool GetBool(string name) { return Get(name) != 0f; }
        public float GetFloat(string name) { return Get(name); }
        public void SetBool(string name, bool value) { Set(name, value ? 1f : 0f); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, 1f); }
        public void ResetTrigger(string name) { Set(name, 0f); }

        AnimatorControllerData.State Find(string stateName) { return Data.states.FirstOrDefault(s => s.name == stateName); }

        public bool HasState(string stateName) { return Find(stateName) != null; }

        public void Play(string stateName)
        {
            Init();
            var state = Find(stateName);
            if (state != null)
                Go(state);
        }

        // Parameters back to their defaults; the default state is entered on the next Update.
        public void Rebind()
        {
            Init();
            ResetValues();
            current = null;
        }

        void OnDisable() { current = null; }

        void Go(AnimatorControllerData.State state)
        {
            if (current != null)
                foreach (var b in live[current.name])
                    b.OnStateExit(this, default, 0);
            current = state;
            stateTime = 0f;
            foreach (var b in live[state.name])
                b.OnStateEnter(this, default, 0);
            foreach (var b in GetComponents<Behaviour>())
                if (state.enable.Contains(b.GetType().Name))
                    b.enabled = true;
            foreach (var e in state.events)
            {
                int open = e.IndexOf('(');
                if (open < 0)
                    SendMessage(e, SendMessageOptions.DontRequireReceiver);
                else
                    SendMessage(e.Substring(0, open), int.Parse(e.Substring(open + 1, e.Length - open - 2)), SendMessageOptions.DontRequireReceiver);
            }
        }

        bool Holds(AnimatorControllerData.Transition t)
        {
            if (string.IsNullOrEmpty(t.parameter))
                return true;
            float v = Get(t.parameter);
            switch (t.mode)
            {
                case "IfNot": return v == 0f;
                case "Equals": return v == t.value;
                case "Greater": return v > t.value;
                case "Less": return v < t.value;
                default: return v != 0f;
            }
        }

        bool IsTrigger(string parameter) { return Data.parameters.Any(p => p.name == parameter && p.kind == "Trigger"); }

        // One step a frame: "Any" transitions first (into the current state only on a trigger), then the current
        // state's, then its timed `next`; a trigger is used up by the transition it fires.
        void Update()
        {
            Init();
            if (current == null)
            {
                var first = Find(Data.defaultState) ?? Data.states.FirstOrDefault();
                if (first != null)
                    Go(first);
                return;
            }
            stateTime += Time.deltaTime * speed;
            var t = Data.transitions.Where(x => x.from == "Any" && (x.to != current.name || IsTrigger(x.parameter)))
                .Concat(Data.transitions.Where(x => x.from == current.name)).FirstOrDefault(Holds);
            AnimatorControllerData.State next = null;
            if (t != null)
            {
                next = Find(t.to);
                if (IsTrigger(t.parameter))
                    values[t.parameter] = 0f;
            }
            else if (!string.IsNullOrEmpty(current.next) && stateTime >= current.exitTime)
                next = Find(current.next);
            if (next != null)
            {
                Go(next);
                return;
            }
            foreach (var b in live[current.name])
                b.OnStateUpdate(this, default, 0);
        }
    }
}
