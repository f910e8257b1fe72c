/*
 * Supplies the EntityIds of the well-known spaces, each built lazily from a fixed string and
 * cached in its own static field. Extension methods tell whether a SpaceEntity is the private,
 * public or scenic space by comparing its Id with these cached ids. The comparison uses whatever
 * equality EntityId.Equals defines.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Compatibility
{
	public static class SpaceEntityMixin
	{
		private static EntityId _publicId;

		private static EntityId _privateId;

		private static EntityId _localId;

		private static EntityId _scenicId;

		private static EntityId _sharedComponentsSpaceId;

		private static EntityId _sharedTemplatesSpaceId;

		private static EntityId _collectedId;

		/// <summary>
		/// Each getter builds its id only while the field is null. After the first read, every
		/// later read returns that same instance.
		/// </summary>
		public static EntityId LocalId => _localId ?? (_localId = new EntityId("local"));

		public static EntityId PrivateId => _privateId ?? (_privateId = new EntityId("private"));

		public static EntityId PublicId => _publicId ?? (_publicId = new EntityId("public"));

		public static EntityId ScenicId => _scenicId ?? (_scenicId = new EntityId("scenic"));

		/// <summary>
		/// The enterprise spaces of shared components and of shared templates.
		/// </summary>
		public static EntityId SharedComponentsSpaceId => _sharedComponentsSpaceId ?? (_sharedComponentsSpaceId = new EntityId("shared_components"));

		public static EntityId SharedTemplatesSpaceId => _sharedTemplatesSpaceId ?? (_sharedTemplatesSpaceId = new EntityId("shared_templates"));

		/// <summary>
		/// The user's favourites (我的收藏): public components, listed by the favourites requests.
		/// </summary>
		public static EntityId CollectedId => _collectedId ?? (_collectedId = new EntityId("collected"));


		/// <summary>
		/// These extension methods read space.Id first, so calling one on a null space throws
		/// NullReferenceException.
		/// </summary>
		public static bool IsPrivate(this SpaceEntity space) => IsPrivate(space.Id);

		public static bool IsPublic(this SpaceEntity space) => IsPublic(space.Id);

		public static bool IsScenic(this SpaceEntity space) => IsScenic(space.Id);


		/// <summary>
		/// Equals is called on the argument, so a null spaceId throws instead of returning false.
		/// </summary>
		private static bool IsPrivate(EntityId spaceId) => spaceId.Equals(PrivateId);

		private static bool IsPublic(EntityId spaceId) => spaceId.Equals(PublicId);

		private static bool IsScenic(EntityId spaceId) => spaceId.Equals(ScenicId);
	}
}
