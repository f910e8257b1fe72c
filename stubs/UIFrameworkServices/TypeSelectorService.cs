// Stand-in for the Revit API (UIFrameworkServices): the id of the type shown in Revit's type selector.
namespace UIFrameworkServices
{
    public static class TypeSelectorService
    {
        /// <summary>-1 when no family type is selected; the UI stand-in sets it while a family instance is being placed.</summary>
        public static int CurrentTypeId { get; set; } = -1;

        public static int getCurrentTypeId() => CurrentTypeId;
    }
}
