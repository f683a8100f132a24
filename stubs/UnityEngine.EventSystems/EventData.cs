// Stand-in for the event data and handler interfaces of UnityEngine.EventSystems (engine not available here).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
