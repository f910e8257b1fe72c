/*
 * Internal choice among containing, intersecting or mixing selection rules.
 */
namespace Braletor.Goujianwu.UI.Entities
{
	internal enum SelectionStrategy
	{
		Containing,
		Intersecting,
		Mixing
	}
}
