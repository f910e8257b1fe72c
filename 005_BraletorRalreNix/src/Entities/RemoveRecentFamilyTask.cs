/*
 * Task carrying one Revit family, fixed at construction.
 */
using Autodesk.Revit.DB;

namespace Braletor.RalreNix.Entities
{
	class RemoveRecentFamilyTask: RevitTask
	{
		public RemoveRecentFamilyTask(Family family)
		{
			Family = family;
		}

		public Family Family { get; }
	}
}
