/*
 * Input for creating a partition; it carries only the partition's name.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain.Creation
{
	public class PartitionCreationData
	{
		public string Name { get; set; }
	}
}
