/*
 * Criteria for recent contents; the default window runs from DateTime.MinValue to the moment the
 * criteria object is created, not when it is used.
 */
namespace Braletor.Goujianwu.Core.Entities.Recent
{
    using System;

    public class ListRecentContentCriteriaEntity
    {
        #region Property

        public int? CategoryId { get; set; }

        public int Count { get; set; } = int.MaxValue;

        public DateTime EndTime { get; set; } = DateTime.Now;

        public string Keyword { get; set; }

        public int Offset { get; set; }

        public DateTime StarTime { get; set; } = DateTime.MinValue;

        #endregion
    }
}
