/*
 * Immutable pair holding a value before and after a change; both are fixed by the constructor and
 * nothing checks them for null.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class AlterEntity<T>
    {
        #region Constructor

        public AlterEntity(T original, T altered)
        {
            Original = original;
            Altered = altered;
        }

        #endregion

        #region Properties

        public T Original { get; }

        public T Altered { get; }

        #endregion
    }
}
