/*
 * Base for content services. It holds three static class filters, one each for Family,
 * FamilyInstance and FamilySymbol elements, which all subclasses share when reading added element
 * ids from change events.
 */
using Autodesk.Revit.DB;

namespace Braletor.RalreNix.Services
{
    /// <summary>
    /// 构件的基础服务。
    /// </summary>
    internal abstract class RevitContentService : RevitService
    {
        protected RevitContentService()
        {
        }

        protected static ElementFilter FamilyFilter { get; } = new ElementClassFilter(typeof(Family));

        protected static ElementFilter FamilyInstanceFilter { get; } = new ElementClassFilter(typeof(FamilyInstance));

        protected static ElementFilter FamilySymbolFilter { get; } = new ElementClassFilter(typeof(FamilySymbol));
    }
}
