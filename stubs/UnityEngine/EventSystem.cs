// Stand-in for Unity's API: UnityEngine.EventSystems.EventSystem. Driver.Start creates one kept object "EventSystem",
// so current is never null; a disabled current lets no click through (see Driver.Click).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() => current = this;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Stand-in for Unity's input module: no behaviour (the driver delivers input).</summary>
    public class StandaloneInputModule : MonoBehaviour { }
}
