/*
 * Names the model properties that an alteration request can change.
 */
namespace Braletor.Goujianwu.Core.Entities
{
	public enum AlterableProperty
	{
		Name,

		Parent
	}
}
