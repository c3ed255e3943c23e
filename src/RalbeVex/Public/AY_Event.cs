namespace RalbeVex.Public
{
    /// <summary>
    /// What AY_EventDispatcher hands to an AY_EventHandler: the event type and the data dispatched
    /// with it (null when none).
    /// </summary>
    public class AY_Event
    {
        public object type;
        public object data;

        public AY_Event(object type, object data)
        {
            this.type = type;
            this.data = data;
        }
    }
}
