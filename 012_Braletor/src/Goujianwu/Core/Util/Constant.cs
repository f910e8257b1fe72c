using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Util
{
    /// <summary>
    /// Fixed ids the enterprise views start from.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// The enterprise space holding the enterprise's own templates.
        /// </summary>
        public static EntityId EnterpriseSpaceId { get; } = new EntityId("enterprise");

        /// <summary>
        /// The enterprise space holding the enterprise's own components.
        /// </summary>
        public static EntityId EnterpriseComponentsSpaceId { get; } = new EntityId("enterprise_components");

        /// <summary>
        /// The root of every category tree, as the category service names it.
        /// </summary>
        public static EntityId RootCategoryId { get; } = new EntityId(0);
    }
}
