using Autodesk.Revit.DB;

namespace Braletor.RalreNix.Entities
{
	/// <summary>
	/// Family is settable. The select handler reads its types when it runs.
	/// </summary>
	class SelectFamilyTypeTask: RevitTask
	{
		/// <summary>
		/// Gets the family.
		/// </summary>
		/// <value>The family.</value>
		public Family Family { get; set; }
	}
}
