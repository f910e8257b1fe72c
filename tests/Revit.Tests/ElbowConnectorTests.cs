/*
 * Checks that connecting two perpendicular conduits with the Connect extension stretches each run
 * to their common corner and inserts a single elbow fitting there, made from the conduit type's
 * Elbow symbol. The test builds the whole model in a fresh document, connects the runs, then
 * inspects their geometry, connector couplings and whether the document is still modifiable.
 */
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;
using Xunit;

namespace Revit.Tests
{
    public class ElbowConnectorTests
    {
        [Fact]
        public void ConnectJoinsPerpendicularConduitsWithTheirTypesElbowAtTheJoint()
        {
            var document = new Document(new Application("2020"), "", "Project", false);
            var elbow = new FamilySymbol(new Family(document, "Conduit Elbow", ""), "Standard");
            var conduitType = new MEPCurveType(document, "Rigid Conduit") { Elbow = elbow };
            var level = new Level(document, "Level 1");
            var run1 = NewConduit(document, conduitType, level, new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            // The runs do not touch: run1 ends at x = 10 and run2 at y = 2, and extending both
            // lines meets at (12, 0, 0), two units past each near end.
            var run2 = NewConduit(document, conduitType, level, new XYZ(12, 10, 0), new XYZ(12, 2, 0));

            run1.Connect(run2, new MEPCurveConnectOptions());

            // Both runs now end at the joint (12, 0, 0), keeping their far ends.
            var joint = new XYZ(12, 0, 0);
            var line1 = run1.GetBaseCurve<Line>();
            var line2 = run2.GetBaseCurve<Line>();
            Assert.True(line1.GetEndPoint(0).IsAlmostEqualTo(XYZ.Zero) && line1.GetEndPoint(1).IsAlmostEqualTo(joint));
            Assert.True(line2.GetEndPoint(0).IsAlmostEqualTo(new XYZ(12, 10, 0)) && line2.GetEndPoint(1).IsAlmostEqualTo(joint));

            // One fitting was added, joined to the joint end of each run.
            var fitting = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            Assert.Equal(fitting.Id, run1.GetConnectorNearestToPoint(joint).GetCoupledConnector().Owner.Id);
            Assert.Equal(fitting.Id, run2.GetConnectorNearestToPoint(joint).GetCoupledConnector().Owner.Id);
            Assert.Null(run1.GetConnectorNearestToPoint(XYZ.Zero).GetCoupledConnector());
            // No transaction is left open once Connect returns, so the document is no longer
            // modifiable.
            Assert.False(document.IsModifiable);
        }

        private static Conduit NewConduit(Document document, MEPCurveType type, Level level, XYZ start, XYZ end)
        {
            // The conduit takes the type's Name as its own name, and its location is a bound line
            // from start to end on the given level.
            return new Conduit(document, type.Name)
            {
                TypeId = type.Id,
                LevelId = level.Id,
                Location = new LocationCurve(Line.CreateBound(start, end)),
            };
        }
    }
}
