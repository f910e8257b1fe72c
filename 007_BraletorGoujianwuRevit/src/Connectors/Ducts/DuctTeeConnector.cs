/*
 * Places a tee fitting at the point where a duct was broken into three pieces and joins all three
 * to it. The two pieces with parallel base lines are taken as the run, and the third piece is the
 * branch. The connector nearest the joint is taken from each piece. The tee from
 * ConnectPartProvider is placed at the joint on the first piece's level. Two rotations about lines
 * through the joint then turn its branch end and then a run end toward the matching duct ends.
 * Finally each end is connected and sized from its duct. Any failed match returns early, so a tee
 * already placed may be left unconnected.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Braletor.Goujianwu.Revit.Connectors.Base;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.Revit.Connectors.Ducts
{
    class DuctTeeConnector : MEPCurveTeeConnector<Duct>
    {
        /// <summary>
        /// brokenCurve1 supplies the level and the document used for rotation; the run and branch
        /// roles are decided by the parallel test, not by argument position.
        /// </summary>
        protected override void TeeConnect(MEPCurveConnectContext<Duct> context, Duct brokenCurve1, Duct brokenCurve2, Duct brokenCurve3)
        {
            var ducts = new[]
                            {
                                brokenCurve1,
                                brokenCurve2,
                                brokenCurve3
                            };

            // 剩下的连接件必须在一条直线上（平行关系），否则不允许连接
            var mainDuctPair = ducts.FirstPairOrDefault(
                (duct1, duct2) =>
                {
                    // A piece without a Line base makes the pair test false when it is the first
                    // member, so it cannot be chosen as Item1 of the run.
                    var line1 = duct1.GetBaseCurve<Line>();
                    if (line1 == null)
                        return false;

                    return line1.Direction.IsParalleledWith(duct2.GetBaseCurve<Line>().Direction);
                });

            if (mainDuctPair == null)
                return;

            // The branch duct is the one whose Id equals neither run piece; given three distinct
            // pieces, exactly one remains.
            var trimmedDuct = ducts.FirstOrDefault(duct => mainDuctPair.Item1.Id != duct.Id && mainDuctPair.Item2.Id != duct.Id);

            if (mainDuctPair == null || trimmedDuct == null)
                return;

            // 主管中离拆分点最近的连接件
            var mainConnector1 = mainDuctPair.Item1.GetConnectorNearestToPoint(context.Joint);
            var mainConnector2 = mainDuctPair.Item2.GetConnectorNearestToPoint(context.Joint);

            // 被拆分管中离拆分点最近的连接件
            var trimmedConnector = trimmedDuct.GetConnectorNearestToPoint(context.Joint);

            // 生成并获取族的连接件
            var familySymbol = ConnectPartProvider.GetTee(brokenCurve1, brokenCurve2, brokenCurve3, context.Options);
            var level = ActiveDocument.GetElement(brokenCurve1.LevelId) as Level;
            var familyInstance = ActiveDocument.Create.NewFamilyInstance(context.Joint, familySymbol,
                                                                         level,
                                                                         StructuralType.NonStructural);
            // Filtering to HVAC-domain connectors keeps any non-duct connectors on the family out
            // of the run and branch matching.
            var teeConnectors = familyInstance.GetPhysicalConnectors(connector => connector.Domain == Domain.DomainHvac).
                ToList();
            // Parallel Z axes identify the tee's two run ends; the branch end is the connector
            // whose origin differs from both of theirs.
            var teeConnectorPair = teeConnectors.FirstPairOrDefault(
                (connector1, connector2) => connector1.CoordinateSystem.BasisZ.IsParalleledWith(connector2.CoordinateSystem.BasisZ));

            if (teeConnectorPair == null)
                return;

            var trimmedTeeConnector = teeConnectors.FirstOrDefault(connector =>
                                                                   !teeConnectorPair.Item1.Origin.IsAlmostEqualTo(
                                                                        connector.Origin) &&
                                                                    !teeConnectorPair.Item2.Origin.IsAlmostEqualTo(
                                                                        connector.Origin));

            if (teeConnectorPair == null || trimmedTeeConnector == null)
                return;

            // Angle is taken to the negated duct Z because joined connectors point at each other.
            // Example: branch Z = +Y, duct Z = -X; angle to +X is 90°, axis = Y×(-X) = +Z, and
            // turning -90° about +Z maps +Y onto +X.
            var basisZAngle = trimmedTeeConnector.CoordinateSystem.BasisZ.AngleTo(-trimmedConnector.CoordinateSystem.BasisZ);
            var rotateAxis = trimmedTeeConnector.CoordinateSystem.BasisZ.CrossProduct(trimmedConnector.CoordinateSystem.BasisZ);
            if (Math.Abs(basisZAngle) > 1e-6)
            {
                // This branch is reached only when the two Z axes coincide in direction (angle
                // about 180°), and a half turn about the run's axis reverses the branch.
                if (rotateAxis.IsAlmostEqualTo(XYZ.Zero))
                {
                    rotateAxis = teeConnectorPair.Item1.CoordinateSystem.BasisZ;
                }
                ElementTransformUtils.RotateElement(brokenCurve1.Document, familyInstance.Id,
                                                    Line.CreateUnbound(context.Joint, rotateAxis),
                                                    -basisZAngle);
            }

            // Aligns a run end against mainConnector1; a zero axis is skipped since the ends then
            // already lie on the run line, possibly swapped, which the selection below resolves.
            var basisZAngle2 = teeConnectorPair.Item1.CoordinateSystem.BasisZ.AngleTo(-mainConnector1.CoordinateSystem.BasisZ);
            var rotateAxis2 = teeConnectorPair.Item1.CoordinateSystem.BasisZ.CrossProduct(mainConnector1.CoordinateSystem.BasisZ);
            if (Math.Abs(basisZAngle2) > 1e-6 && !rotateAxis2.IsAlmostEqualTo(XYZ.Zero))
            {
                ElementTransformUtils.RotateElement(brokenCurve1.Document, familyInstance.Id,
                                                    Line.CreateUnbound(context.Joint, rotateAxis2),
                                                    -basisZAngle2);
            }

            // If a run end points the same way as the duct end, it is on the far side, so its
            // partner is used. Example: Item1 Z = -Y, Item2 Z = +Y, mainConnector2 Z = +Y selects
            // Item1.
            var teeMainConnector1 = teeConnectorPair.Item1.CoordinateSystem.BasisZ.IsAlmostEqualTo(
                mainConnector1.CoordinateSystem.BasisZ)
                                        ? teeConnectorPair.Item2
                                        : teeConnectorPair.Item1;

            var teeMainConnector2 = teeConnectorPair.Item2.CoordinateSystem.BasisZ.IsAlmostEqualTo(
                mainConnector2.CoordinateSystem.BasisZ)
                                        ? teeConnectorPair.Item1
                                        : teeConnectorPair.Item2;

            mainConnector1.ConnectTo(teeMainConnector1);
            if (teeMainConnector1.Shape == ConnectorProfileType.Round)
            {
                teeMainConnector1.Radius = mainConnector1.Radius;
            }
            else
            {
                // For a vertical branch (along world Z), the run ends receive the duct's height as
                // width and its width as height. Example: a 400×250 end becomes 250×400.
                // Non-vertical branches copy the sizes unchanged.
                if (trimmedTeeConnector.CoordinateSystem.BasisZ.IsParalleledWith(XYZ.BasisZ))
                {
                    teeMainConnector1.Width = mainConnector1.Height;
                    teeMainConnector1.Height = mainConnector1.Width;
                }
                else
                {
                    teeMainConnector1.Width = mainConnector1.Width;
                    teeMainConnector1.Height = mainConnector1.Height;
                }
            }

            // Second run piece follows the same join-then-size rule, with the same width and
            // height swap for a vertical branch.
            mainConnector2.ConnectTo(teeMainConnector2);
            if (teeMainConnector2.Shape == ConnectorProfileType.Round)
            {
                teeMainConnector2.Radius = mainConnector2.Radius;
            }
            else
            {
                if (trimmedTeeConnector.CoordinateSystem.BasisZ.IsParalleledWith(XYZ.BasisZ))
                {
                    teeMainConnector2.Width = mainConnector2.Height;
                    teeMainConnector2.Height = mainConnector2.Width;
                }
                else
                {
                    teeMainConnector2.Width = mainConnector2.Width;
                    teeMainConnector2.Height = mainConnector2.Height;
                }
            }

            // The branch connection copies size directly and never swaps width and height.
            trimmedConnector.ConnectTo(trimmedTeeConnector);
            if (trimmedTeeConnector.Shape == ConnectorProfileType.Round)
            {
                trimmedTeeConnector.Radius = trimmedConnector.Radius;
            }
            else
            {
                trimmedTeeConnector.Width = trimmedConnector.Width;
                trimmedTeeConnector.Height = trimmedConnector.Height;
            }
        }
    }
}
