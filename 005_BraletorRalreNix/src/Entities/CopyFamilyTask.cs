/*
 * Pairs a Revit family with a target document, both fixed at construction, as a task stamped with
 * its creation time.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.RalreNix.Entities
{
	class CopyFamilyTask: RevitTask
	{
		public CopyFamilyTask(Family family, Document targetDocument)
		{
			Family = family;
			TargetDocument = targetDocument;
		}

		public Family Family { get; }
		public Document TargetDocument { get; }
	}
}
