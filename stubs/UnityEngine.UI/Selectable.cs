// Stands in for UnityEngine.UI.Selectable, Button, Slider, Toggle and InputField.
// Values and their events; clicks and edits come through StandIn.Driver.Click/Set.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() => interactable && enabled;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => _onClick;

        // A click on an active, interactable button invokes onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            _onClick.Invoke();
        }
        protected internal override void OnStandInCloned() => _onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        SliderEvent _onValueChanged = new SliderEvent();
        float _min, _max = 1f, _value;
        bool _whole;

        public SliderEvent onValueChanged => _onValueChanged;
        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }

        // Clamped to minValue..maxValue (rounded with wholeNumbers); onValueChanged fires only on a change.
        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(_min, _max), Mathf.Max(_min, _max));
            if (_whole) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            _onValueChanged.Invoke(v);
        }

        protected internal override void OnStandInCloned() => _onValueChanged = new SliderEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        ToggleEvent _onValueChanged = new ToggleEvent();
        bool _isOn;

        public ToggleEvent onValueChanged => _onValueChanged;
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; _onValueChanged.Invoke(value); }
        }

        protected internal override void OnStandInCloned() => _onValueChanged = new ToggleEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        SubmitEvent _onEndEdit = new SubmitEvent();
        string _text = "";

        public SubmitEvent onEndEdit => _onEndEdit;

        // onEndEdit is the driver's (Set).
        public string text { get => _text; set => _text = value ?? ""; }

        protected internal override void OnStandInCloned() => _onEndEdit = new SubmitEvent();
    }
}
