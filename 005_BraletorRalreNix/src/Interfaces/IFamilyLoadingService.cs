/*
 * Declares one operation that prepares loading for a FamilyPlacingTask.
 */
using Braletor.RalreNix.Entities;

namespace Braletor.RalreNix.Interfaces
{
    internal interface IFamilyLoadingService
    {
        void PrepareLoading(FamilyPlacingTask task);
    }
}
