/*
 * Holds one family type's name and its groups of parameters.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Detail
{
    public class RfaFamilyTypeEntity
    {
        #region Properties

        public string DisplayName
        {
            get
            {
                // A null, empty or whitespace-only Name falls back to "默认", so the label is never
                // empty.
                if (!string.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }

                return "默认";
            }
        }

        public string Name { get; set; }

        public RfaParameterGroupEntity[] ParameterGroups { get; set; }

        #endregion
    }
}
