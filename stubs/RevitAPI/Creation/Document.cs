// Stand-in for the Revit API: the creation methods of a document (Document.Create).
using System.Linq;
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

        /// <summary>Adds an elbow instance (of no symbol) at the first connector, joined to both connectors.</summary>
        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2) => NewFitting("Place Elbow", connector1, connector2);

        /// <summary>Adds a cross instance (of no symbol) at the first connector, joined to the four connectors.</summary>
        public FamilyInstance NewCrossFitting(Connector connector1, Connector connector2, Connector connector3, Connector connector4) =>
            NewFitting("Place Cross", connector1, connector2, connector3, connector4);

        /// <summary>
        /// The fitting gets one connector per given connector: at its origin, facing it, of its domain, profile and size,
        /// and joined to it.
        /// </summary>
        private FamilyInstance NewFitting(string name, params Connector[] connectors)
        {
            using (document.Edit(name))
            {
                var fitting = new FamilyInstance(document, null, connectors[0].Origin);
                foreach (var connector in connectors)
                {
                    var facing = new Transform(connector.CoordinateSystem) { BasisX = -connector.CoordinateSystem.BasisX, BasisZ = -connector.CoordinateSystem.BasisZ };
                    var own = new Connector(fitting, connector.Origin, facing)
                    {
                        Domain = connector.Domain,
                        Shape = connector.Shape,
                        Radius = connector.Radius,
                        Width = connector.Width,
                        Height = connector.Height,
                    };
                    fitting.MEPModel.ConnectorManager.Connectors.Items.Add(own);
                    own.ConnectTo(connector);
                }
                return fitting;
            }
        }
    }
}
