// Stand-in for Unity's events, UI, TextMeshPro and Input System types that the scripts use: they
// hold their values and call their listeners; nothing is drawn or read from a device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToList())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Slider : Component
    {
        public float value;
    }

    public class Button : Component
    {
        /// <summary>The button that has the focus for keyboard and gamepad navigation.</summary>
        public static Button selected;

        public void Select() => selected = this;
    }

    public class Toggle : Component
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
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;

    public class TMP_Text : Component
    {
        public string text;
    }

    public class TMP_Dropdown : Component
    {
        public class OptionData
        {
            public string text;
        }

        int chosen;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Kept within the options; a change calls the listeners.</summary>
        public int value
        {
            get => chosen;
            set
            {
                value = Math.Max(0, Math.Min(value, options.Count - 1));
                if (chosen != value)
                {
                    chosen = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData { text = t }));

        // The caption is options[value].text; there is nothing to redraw.
        public void RefreshShownValue()
        {
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        /// <summary>What a bound control sends to its handler: a phase and a value.</summary>
        public struct CallbackContext
        {
            readonly object value;
            readonly InputActionPhase phase;

            public CallbackContext(InputActionPhase phase, object value = null)
            {
                this.phase = phase;
                this.value = value;
            }

            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public T ReadValue<T>() where T : struct => value is T v ? v : default;
        }
    }
}
