// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, Dropdown and ScrollRect (menu focus and navigation).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        // Explicit navigation: a link that is set wins over the nearest selectable in that direction.
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
        public Selectable selectOnUp;
        public Selectable selectOnDown;

        public virtual Selectable FindSelectableOnLeft() { return selectOnLeft != null ? selectOnLeft : FindSelectable(-1f, 0f); }
        public virtual Selectable FindSelectableOnRight() { return selectOnRight != null ? selectOnRight : FindSelectable(1f, 0f); }
        public virtual Selectable FindSelectableOnUp() { return selectOnUp != null ? selectOnUp : FindSelectable(0f, 1f); }
        public virtual Selectable FindSelectableOnDown() { return selectOnDown != null ? selectOnDown : FindSelectable(0f, -1f); }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        internal bool IsUsable()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        // What the input module's submit does to the selected object.
        internal virtual void Submit()
        {
        }

        // The usable selectable that lies in direction (dx, dy) from here: the nearer and the more
        // straight ahead, the better.
        Selectable FindSelectable(float dx, float dy)
        {
            Vector3 here = transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable other in FindObjectsOfType<Selectable>())
            {
                if (other == this || !other.IsUsable()) continue;
                Vector3 d = other.transform.position - here;
                float ahead = d.x * dx + d.y * dy;
                if (ahead <= 0f) continue;
                float score = ahead / (d.x * d.x + d.y * d.y);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        internal override void Submit()
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // Setting a new value calls the onValueChanged listeners with it.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override void Submit()
        {
            isOn = !isOn;
        }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // Setting a new value calls the onValueChanged listeners with it.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        // No list opens: a submit picks the next option, after the last the first.
        internal override void Submit()
        {
            if (options.Count > 0) value = (value + 1) % options.Count;
        }

        [Serializable]
        public class OptionData
        {
            public string text;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
