/*
 * Supplies the base contract resolver with a fixed map from list-criteria property names to the
 * snake_case names used when these properties are serialized.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.Tools.Serialization;

namespace Braletor.Goujianwu.Services.Services.Resolvers
{
    internal class ListContentCriteriaContractResolver : TransformPropertyNameContractResolver
    {
        #region Constructors
        public ListContentCriteriaContractResolver() : base(Map)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so one map is filled once by the static constructor and shared by all instances.
        /// </summary>
        private static IReadOnlyDictionary<string, string> Map { get; }

        #endregion

        #region Static Constructors

        static ListContentCriteriaContractResolver()
        {
            // Most entries are the snake_case form of the property name; PageCapacity is the one
            // exception and becomes page_size.
            Map = new Dictionary<string, string>
            {
                {"BrandCode", "brand_code"},
                {"CategoryId", "category_id"},
                {"FromRibbon", "from_ribbon"},
                {"IsParametric", "is_parametric"},
                {"Keyword", "keyword"},
                {"Page", "page"},
                {"PageCapacity", "page_size"},
                {"ParentId", "parent_id"},
                {"Platform", "platform"},
                {"SceneId", "scene_id"},
                {"ShopId", "shop_id"},
                {"Sort", "sort"},
                {"Subject", "subject"},
                {"Version", "version"}
            };
        }

        #endregion
    }
}
