/*
 * Criteria for listing project contents; by default the category mode is BelongTo and Count is
 * int.MaxValue, as large as an int allows.
 */
namespace Braletor.Goujianwu.Core.Entities.Project
{
    using Goujianwu.Tools.Basic;

    public class ListProjectContentCriteriaEntity
    {
        #region Property

        public EntityId CategoryId { get; set; }

        public CategoryCriteriaMode CategoryCriteriaMode { get; set; } = CategoryCriteriaMode.BelongTo;

        public int Count { get; set; } = int.MaxValue;

        public string Keyword { get; set; }

        public int Offset { get; set; }

        #endregion
    }
}
