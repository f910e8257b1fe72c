namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// An interface event of the view layer: the event name and the view path it happened on.
    /// </summary>
    public class EventEntity
    {
        public string Event { get; set; }

        public string Path { get; set; }
    }
}
