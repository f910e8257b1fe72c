using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.RalreNix.Entities
{
	/// <summary>
	///     族的放置任务
	/// </summary>
	public class FamilyPlacingTask: RevitTask
	{
		/// <summary>
		///     Gets or sets the content.
		/// </summary>
		public IDetailedContent Content { get; set; }

		/// <summary>
		///     族的文件路径
		/// </summary>
		/// <value>The family file path.</value>
		public string FamilyFilePath { get; set; }

		/// <summary>
		///     族的名称
		/// </summary>
		/// <value>The family name.</value>
		public string FamilyName { get; set; }

		/// <summary>
		///     族Id
		/// </summary>
		public ElementId FamilyId { get; set; } = ElementId.InvalidElementId;

		/// <summary>
		///     族类型的名称
		/// </summary>
		/// <value>The family type name.</value>
		public string FamilyTypeName { get; set; }

		/// <summary>
		///     族类型ID
		/// </summary>
		public ElementId FamilySymbolId { get; set; } = ElementId.InvalidElementId;
	}
}
