// Stand-in for Unity's uGUI (UnityEngine.UI), UnityEvents and the Rendering namespace, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    // A listener that throws is logged and the others still run.
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void Invoke()
        {
            foreach (var c in _calls.ToArray())
                try { c(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void Invoke(T0 arg)
        {
            foreach (var c in _calls.ToArray())
                try { c(arg); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

// The game only imports the namespace.
namespace UnityEngine.Rendering
{
    internal static class RenderingPlaceholder
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class Text : UIBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : UIBehaviour { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        // A click as the player makes one (the runner's `send PATH OnPointerClick`): only an active, interactable button fires.
        public void OnPointerClick(object eventData = null) { if (IsActive() && interactable) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        float _value;
        public float value
        {
            get => _value;
            set { var v = Mathf.Clamp(value, minValue, maxValue); if (_value == v) return; _value = v; onValueChanged.Invoke(v); }
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        public float value
        {
            get => _value;
            // This only clamps; Unity's Scrollbar also raises onValueChanged when its value
            // changes, and this stub has no such event.
            set => _value = Mathf.Clamp01(value);
        }
    }

    public class InputField : Selectable
    {
        string _text = "";
        // the Text that shows what the field holds
        public Text textComponent { get; set; }
        public string text
        {
            get => _text;
            // Unity's InputField also raises onValueChanged and applies its character limit; this
            // stub only stores the text, with null becoming empty, and copies it to textComponent.
            set { _text = value ?? ""; if (textComponent != null) textComponent.text = _text; }
        }
    }
}
