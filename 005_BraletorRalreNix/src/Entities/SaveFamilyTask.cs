using Autodesk.Revit.DB;

namespace Braletor.RalreNix.Entities
{
	/// <summary>
	/// Path is where the save handler writes the family file, replacing any existing file there.
	/// </summary>
	internal class SaveFamilyTask: RevitTask
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SaveFamilyTask"/> class.
		/// </summary>
		/// <param name="family">The family.</param>
		/// <param name="path">The path.</param>
		public SaveFamilyTask(Family family, string path)
		{
			Family = family;
			Path   = path;
		}

		/// <summary>
		///     The family about to be saved
		/// </summary>
		/// <value>The family.</value>
		public Family Family { get; }

		/// <summary>
		///     The path of the family file
		/// </summary>
		/// <value>The path.</value>
		public string Path { get; }
	}
}
