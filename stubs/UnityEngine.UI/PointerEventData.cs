// Stands in for UnityEngine.EventSystems' PointerEventData: StandIn.Driver.Click hands one to a Button.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
