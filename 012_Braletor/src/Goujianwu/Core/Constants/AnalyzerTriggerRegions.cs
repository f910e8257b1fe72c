/*
 * String constants naming trigger regions and modules. The first three name desktop Revit regions:
 * the ribbon and two no-content cases. The rest name modules: public, scenes, global search, the
 * private cloud with its list and folder dialog, project, favorite disk and recent. Because these
 * are const, their values are copied into calling code at compile time, so changing one requires
 * callers to be rebuilt.
 */
namespace Braletor.Goujianwu.Core.Constants
{
	public static class AnalyzerTriggerRegions
	{
		public const string Ribbon = "Desktop_Revit_Ribbon";

		public const string PublicNoContent = "Desktop_Revit_ShopGjw_Nothing";

		public const string IntegrateSearchPublicSourceNoContent = "Desktop_Revit_GlobalSearch_ShopGjwSource_Nothing";

		public const string PublicModule = "Shop_Gjw";

		public const string SceneModule = "Scenes";

		public const string IntegrateSearchModule = "GlobalSearch";

		public const string PrivateModule = "Private_Cloud";

		public const string PrivateModuleGallery = "Private_Cloud_List";

		public const string PrivateModuleSelectFolderDialog = "Private_Cloud_SelectFolderDialog";

		public const string ProjectModule = "Private_Local_Project";

		public const string FavoriteModule = "Private_Local_Disk";

		public const string RecentModule = "Private_Local_Recent";
	}
}
