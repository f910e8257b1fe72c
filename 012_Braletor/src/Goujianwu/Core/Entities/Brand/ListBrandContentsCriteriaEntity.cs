/*
 * Content listing criteria tied to one brand: the constructor writes the given code into the
 * inherited BrandCode property.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using System.Runtime.Serialization;

namespace Braletor.Goujianwu.Core.Entities.Brand
{
    [DataContract]
    public class ListBrandContentsCriteriaEntity:ListContentCriteriaEntity
    {
        public ListBrandContentsCriteriaEntity(string code)
        {
            this.BrandCode = code;
        }
    }
}
