/*
 * Abstract base for data used to apply a family: the family name and family type name, with
 * subclasses adding the source.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public abstract class ApplyData
    {
        #region Properties

        /// <summary>
        /// 族名称
        /// </summary>
        public string FamilyName { get; set; }

        /// <summary>
        /// 族类型名称
        /// </summary>
        public string FamilyTypeName { get; set; }

        #endregion
    }
}
