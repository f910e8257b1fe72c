/*
 * Content with extra detail: family type names, parametric parameters and an author or resource
 * type.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using System.Linq;
    using Braletor.Goujianwu.Tools.Basic;

    public class DetailedContentEntity : ContentEntity
    {
        #region Constructor

        public DetailedContentEntity(EntityId id) : base(id)
        {
        }

        public DetailedContentEntity()
        {
        }

        public DetailedContentEntity(DetailedContentEntity entity) : base(entity)
        {
            // ToArray gives the copy its own array; the source's FamilyTypes must not be null, or
            // ArgumentNullException is thrown.
            FamilyTypes = entity.FamilyTypes.ToArray();
        }

        /// <summary>
        /// Copies only the base content fields; FamilyTypes stays null.
        /// </summary>
        public DetailedContentEntity(ContentEntity entity) : base(entity)
        {
        }

        #endregion

        #region Properties

        public string[] FamilyTypes { get; set; }

        public string[] ParametricParameters { get; set; }

        /// <summary>
        /// 资源类型[通用构件、设备厂商、设计院、其他]
        /// </summary>
        public string Author { get; set; }

        #endregion

    }
}
