// Stand-in for the Revit API: the creation methods of a document (Document.Create).
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document)
        {
            this.document = document;
        }

        /// <summary>Adds an instance of the symbol at the point, on the level.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            using (document.Edit("Place Family Instance"))
            {
                return new FamilyInstance(document, symbol, location) { LevelId = level?.Id ?? ElementId.InvalidElementId };
            }
        }

        /// <summary>Adds a fitting instance (of no symbol: no routing preference is kept) at the first connector.</summary>
        public FamilyInstance NewTransitionFitting(Connector connector1, Connector connector2)
        {
            using (document.Edit("Place Transition"))
            {
                return new FamilyInstance(document, null, connector1.Origin);
            }
        }
    }
}
