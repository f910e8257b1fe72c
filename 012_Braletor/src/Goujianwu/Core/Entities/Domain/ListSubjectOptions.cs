/*
 * Filters for listing subjects: category, parametric flag, keyword, platform, shop and version.
 * Every field starts null, and nothing here gives any of them a default.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class ListSubjectOptions
    {
        #region Property

        /// <summary>
        /// 类别
        /// </summary>
        public int? CategoryId { get; set; }

        public bool? IsParametric { get; set; }

        public string Keyword { get; set; }

        public string Platform { get; set; }

        /// <summary>
        /// 店铺
        /// </summary>
        public long? ShopId { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        #endregion
    }
}
