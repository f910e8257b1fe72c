/*
 * Kinds of feedback action, numbered 0 (Install) to 15 (LoadInto). These are followed by aliases
 * that reuse those numbers, so an alias equals its target and converts to the same integer.
 */
namespace Braletor.Goujianwu.Core.Entities.Misc
{
	public enum FeedbackType
	{
		Install,
		Uninstall,
		Upgrade,
		Place,
		CAD,
		FileSystemMakeDirectory,
		FileSystemDelete,
		FileSystemDeleteDirectory,
		FileSystemSearch,
		FileSystemRevealItem,
		FileSystemOpenDirectory,
		FileSystemGotoDirectory,
		SaveAs,
		Search,
		IntegrateSearch,
		LoadInto,

		/// <summary>
		/// Other names callers use for the same actions, then the two actions that have no
		/// member above.
		/// </summary>
		Installation = Install,
		/// <summary>
		/// When several names share one value, Enum.ToString may return any of them, so compare
		/// values rather than names.
		/// </summary>
		Installed = Install,
		Uninstallation = Uninstall,
		Uninstalled = Uninstall,
		Automation = Upgrade,
		Placement = Place,
		FamilyPlace = Place,
		Apply = Place,
		Api = Place,
		File = Place,
		Function = Place,
		Statistics = Place,
		FeedbackWithDetail = Place,
		Assistant = CAD,
		NewDir = FileSystemMakeDirectory,
		MakeFavoriteDirectory = FileSystemMakeDirectory,
		Delete = FileSystemDelete,
		DeleteFavoriteContent = FileSystemDelete,
		DeleteDir = FileSystemDeleteDirectory,
		GlobalSearch = FileSystemSearch,
		OpenPath = FileSystemRevealItem,
		RevealFavoriteItem = FileSystemRevealItem,
		Access = FileSystemOpenDirectory,
		OpenFavoriteDirectory = FileSystemOpenDirectory,
		UI_LOAD_LOCALSPACE_FAVORITE = FileSystemOpenDirectory,
		Locate = FileSystemGotoDirectory,
		LocateFavorite = FileSystemGotoDirectory,
		ContentSaveAs = SaveAs,
		CloudContentSaveAs = SaveAs,
		GlobalSearchResult = IntegrateSearch,
		OpenOtherProject = LoadInto,
		Component = LoadInto,
		/// <summary>
		/// LoadInto + 1 is 16, and OpenProject takes the next value, 17, keeping both distinct from
		/// every member above. Inserting a member before LoadInto would shift all implicitly
		/// numbered values.
		/// </summary>
		AnalyzeProject = LoadInto + 1,
		OpenProject
	}
}
