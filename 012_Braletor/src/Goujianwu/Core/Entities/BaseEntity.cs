#region using

using System;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities
{
    /// <summary>
    /// Base of the entities: an id fixed at construction and a settable name. Two entities are
    /// equal when they are of the same type and carry equal ids.
    /// </summary>
    public abstract class BaseEntity : IModel
    {
        #region Constructor

        /// <summary>
        /// An entity built without an id gets a new unique one, so it can be keyed at once.
        /// </summary>
        protected BaseEntity() : this(new EntityId(Guid.NewGuid().ToString()))
        {
        }

        protected BaseEntity(EntityId id)
        {
            Id = id;
        }

        /// <summary>
        /// Copies the base data: id and name.
        /// </summary>
        protected BaseEntity(BaseEntity entity) : this(entity.Id)
        {
            Name = entity.Name;
        }

        #endregion

        #region Properties

        public EntityId Id { get; }

        public string Name { get; set; }

        #endregion

        #region Override methods

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An entity without an id equals only itself.
            return obj is BaseEntity other && other.GetType() == GetType() && Id != null && Id.Equals(other.Id);
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }

        public static bool operator ==(BaseEntity left, BaseEntity right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(BaseEntity left, BaseEntity right)
        {
            return !(left == right);
        }

        #endregion
    }
}
