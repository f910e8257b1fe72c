/*
 * Ties the shared Goujianwu file-system base to the private space id and the default partition,
 * and supplies this space's fixed module string.
 */
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services.Providers;


namespace Braletor.Goujianwu.UI.Services.FileSystems
{
	internal class PrivateFileSystem : GoujianwuFileSystem
	{
		public override string TriggerRegion { get; set; }

		protected override string Module { get; } = "私有构件_云盘构件";

		public PrivateFileSystem() : base(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId)
		{ }
	}
}
