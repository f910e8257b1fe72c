/*
 * A change request over several models: the models as they were, the property to alter and its new
 * value, all fixed at construction; Value is typed object, so nothing here checks it against the
 * property.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using System.Collections.Generic;
    using Interfaces.Model;

    public class AlterEntityCollection<T> where T : IModel
    {
        #region Constructor

        public AlterEntityCollection(IEnumerable<T> original, AlterableProperty property, object value)
        {
            Original = original;
            Property = property;
            Value = value;
        }

        #endregion

        #region Properties

        public IEnumerable<T> Original { get; }

        public AlterableProperty Property { get; }

        public object Value { get; }

        #endregion
    }
}
