/*
 * Groups named parameters, with an optional Size that stays null unless set.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Detail
{
    public class RfaParameterGroupEntity
    {
        #region Properties

        public string Name { get; set; }

        public RfaParameterEntity[] Parameters { get; set; }

        public int? Size { get; set; }

        #endregion
    }
}
