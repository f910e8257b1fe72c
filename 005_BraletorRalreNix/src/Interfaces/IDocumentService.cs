/*
 * Declares a lookup of a Revit Document by a string id.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Interfaces
{
    interface IDocumentService
    {
        Autodesk.Revit.DB.Document GetDocument(string id);
    }
}
