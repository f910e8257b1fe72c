/*
 * Feedback card that can be listed as searchable content. Its Id is always the invalid entity id
 * and its Sort stays null.
 */
namespace Braletor.Goujianwu.UI.CardData
{
    using Core.Interfaces.Model;
    using Tools.Basic;

    class SearchableFeedbackCardData : FeedbackCardData, ISearchableContent
    {
        public EntityId Id { get; } = EntityId.InvalidEntityId;

        public string Name { get; set; }

        public double? Sort { get; }

        public string Source { get; set; }
    }
}
