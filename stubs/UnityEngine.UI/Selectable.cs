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
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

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

        public SliderEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }

        // Clamped to minValue..maxValue (rounded with wholeNumbers); onValueChanged fires only on a change.

        void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, Mathf.Min(_min, _max), Mathf.Max(_min, _max));
            if (_whole) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            if (sendCallback) _onValueChanged.Invoke(v);
        }

        protected internal override void OnStandInCloned() => _onValueChanged = new SliderEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        ToggleEvent _onValueChanged = new ToggleEvent();
        bool _isOn;

        public ToggleEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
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
        public class OnChangeEvent : UnityEvent<string> { }
        SubmitEvent _onEndEdit = new SubmitEvent();
        OnChangeEvent _onValueChanged = new OnChangeEvent();
        string _text = "";

        public SubmitEvent onEndEdit { get => _onEndEdit; set => _onEndEdit = value; }
        public Text textComponent;
        public int characterLimit;

        // Setting text fires onValueChanged on a change, as Unity does; onEndEdit is the driver's (Set).
        public string text
        {
            get => _text;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                _onValueChanged.Invoke(v);
            }
        }

        protected internal override void OnStandInCloned()
        {
            _onEndEdit = new SubmitEvent();
            _onValueChanged = new OnChangeEvent();
        }
    }
}
