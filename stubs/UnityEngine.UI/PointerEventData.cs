// Stands in for UnityEngine.EventSystems' BaseEventData, PointerEventData and IPointerClickHandler.
// StandIn.Driver.Click hands one to a Button, so a subclass may override OnPointerClick as in Unity.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
        public object currentInputModule;
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button = InputButton.Left;
        public Vector2 position;
        public int clickCount = 1;
        public GameObject pointerPress;
    }
}
