namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// What a feedback link sends along: the feedback type, the region of the UI it was triggered from,
    /// and a title (the keyword searched, for example).
    /// </summary>
    public class FeedBackParameters
    {
        public string FeedbackType { get; set; }

        public string TriggerRegion { get; set; }

        public string Title { get; set; }
    }
}
