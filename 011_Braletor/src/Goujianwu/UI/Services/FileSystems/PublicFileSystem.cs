/*
 * Ties the shared Goujianwu file-system base to the public space id and the default partition,
 * with its own module string.
 */
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Folders;


namespace Braletor.Goujianwu.UI.Services.FileSystems
{
	internal class PublicFileSystem : GoujianwuFileSystem
	{
		public override string TriggerRegion { get; set; }

		protected override string Module { get; } = "店铺构件";

		public PublicFileSystem() : base(SpaceEntityMixin.PublicId, PartitionEntityMixin.DefaultPartitionId)
		{ }
	}
}
