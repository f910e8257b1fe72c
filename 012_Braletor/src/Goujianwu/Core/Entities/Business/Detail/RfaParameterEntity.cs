/*
 * Holds one parameter's name, value and parametric flag, with a display form of the value.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Detail
{
    public class RfaParameterEntity
    {
        #region Properties

        public string DisplayValue
        {
            get
            {
                // A null, empty or whitespace-only value shows as "-"; "  " gives "-", while "0"
                // stays "0".
                if (!string.IsNullOrWhiteSpace(Value))
                {
                    return Value;
                }

                return "-";
            }
        }

        public bool IsParametric { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        #endregion
    }
}
