/*
 * Holds the default partition's EntityId, built from a fixed string on the first read and then
 * kept in a static field.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Compatibility
{
	public static class PartitionEntityMixin
	{
		private static EntityId _defaultPartitionId;

		public static EntityId DefaultPartitionId => _defaultPartitionId ?? (_defaultPartitionId = new EntityId("default_partition"));
	}
}
