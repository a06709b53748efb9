// Stand-in for the game engine's UI (not the engine itself): it draws nothing; texts, images and
// controls keep their state, fades run over time, and controls call their listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg);
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Something drawn on the UI: a colour, and an alpha that CrossFadeAlpha fades.</summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        float shown = 1, from, to = 1, duration, elapsed;
        bool unscaled;

        /// <summary>The faded alpha, as it is drawn now.</summary>
        public float alpha => shown;

        /// <summary>Fades at once when the duration is 0 or the object is not active.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            from = shown;
            to = alpha;
            this.duration = duration;
            elapsed = 0;
            unscaled = ignoreTimeScale;
            if (duration <= 0 || !gameObject.activeInHierarchy)
            {
                shown = alpha;
                this.duration = 0;
            }
        }

        void Update()
        {
            if (duration > 0)
            {
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                shown = Mathf.Lerp(from, to, elapsed / duration);
                if (elapsed >= duration)
                {
                    duration = 0;
                }
            }
        }
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>A new value calls onValueChanged.</summary>
    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>A new value calls onValueChanged.</summary>
    public class Dropdown : Selectable
    {
        int selected;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => selected;
            set
            {
                if (selected != value)
                {
                    selected = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
