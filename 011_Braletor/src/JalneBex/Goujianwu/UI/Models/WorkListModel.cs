/*
 * Holds list state for families. FamilyListModel wraps a category root together with the current
 * family page and flags, FilterModel carries query values, and PagerModel tracks the page
 * position.
 */
using System.Collections.Generic;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.UI.Facades;

namespace Braletor.JalneBex.Goujianwu.UI.Models
{
	public class FamilyListModel
	{
		public FamilyListModel(CategoryTreeFacade category)
		{
			RootCategory = category;
		}

		/// <summary>
		/// Reads the root's Children on each access, so it follows changes to that list. A null
		/// root passed to the constructor makes this throw.
		/// </summary>
		public List<CategoryTreeFacade> CategoryTree => RootCategory.Children;

		public bool EnableParametricOnly { get; set; }

		public List<RfaFileEntityFacade> Families { get; set; }

		public int ItemsCount { get; set; }

		public bool ParametricOnly { get; set; }

		public PagerModel Page { get; set; } = new PagerModel();

		public CategoryTreeFacade RootCategory { get; }

		public CategoryTreeFacade SelectedCategory { get; set; }
	}

	public class FilterModel
	{
		internal int? CategoryId { get; set; }
		internal string Keyword { get; set; }
		internal int PageCapacity { get; set; }
		internal int PageNumber { get; set; }
		internal RevitVersion RevitVersion { get; set; }
    }

	public class PagerModel
	{
		/// <summary>
		/// Both values start at 1, so a new pager reads page 1 of 1.
		/// </summary>
		public int CurrentPage { get; set; } = 1;

		public int PageCount { get; set; } = 1;
	}
}
