/*
 * Input for creating a space: its name and whether viewing requires sign-in.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain.Creation
{
	public class SpaceCreationData
	{
		public string Name { get; set; }

		public bool RequireSignedInToView { get; set; }
	}
}
