// Stand-in for the Revit API: MEP curves (ducts, pipes, conduits, cable trays), their types, their connectors and the structural type enum.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.Revit.DB
{
    public class MEPCurve : Element
    {
        /// <summary>Makes the two end connectors, which lie at the ends of the curve's line and face out of it.</summary>
        internal MEPCurve(Document document, string name) : base(document, name)
        {
            ConnectorManager.Connectors.Items.Add(new Connector(this, 0));
            ConnectorManager.Connectors.Items.Add(new Connector(this, 1));
        }

        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();

        internal ElementId TypeId { get; set; } = ElementId.InvalidElementId;

        public override ElementId GetTypeId() => TypeId;

        /// <summary>A curve of the same class, type, level, line and connector profiles, joined to nothing.</summary>
        internal MEPCurve Copy()
        {
            var copy = (MEPCurve)Activator.CreateInstance(GetType(), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Document, Name }, null);
            copy.TypeId = TypeId;
            copy.LevelId = LevelId;
            copy.Location = new LocationCurve(((LocationCurve)Location).Curve);
            for (var i = 0; i < ConnectorManager.Connectors.Items.Count; i++)
            {
                var source = ConnectorManager.Connectors.Items[i];
                var target = copy.ConnectorManager.Connectors.Items[i];
                target.Domain = source.Domain;
                target.Shape = source.Shape;
                target.Radius = source.Radius;
                target.Width = source.Width;
                target.Height = source.Height;
            }
            return copy;
        }
    }

    /// <summary>The type of an MEP curve, with the fittings Revit places by default between curves of the type.</summary>
    public class MEPCurveType : ElementType
    {
        internal MEPCurveType(Document document, string name) : base(document, name)
        {
        }

        public FamilySymbol Elbow { get; set; }
        public FamilySymbol Tee { get; set; }
        public FamilySymbol Cross { get; set; }
        public FamilySymbol Transition { get; set; }
    }

    public class MEPModel
    {
        internal MEPModel()
        {
        }

        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
    }

    public class ConnectorManager
    {
        internal ConnectorManager()
        {
        }

        public ConnectorSet Connectors { get; } = new ConnectorSet();
    }

    public class ConnectorSet : IEnumerable
    {
        internal ConnectorSet()
        {
        }

        internal List<Connector> Items { get; } = new List<Connector>();
        public int Size => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>Keeps what is set on it and the connectors it is joined to (in <see cref="AllRefs"/>).</summary>
    public class Connector
    {
        private readonly Func<XYZ> origin;
        private readonly Func<Transform> coordinateSystem;

        internal Connector(Element owner, XYZ origin, Transform coordinateSystem)
        {
            Owner = owner;
            this.origin = () => origin;
            this.coordinateSystem = () => coordinateSystem;
        }

        /// <summary>The connector at one end (0 or 1) of the curve's line, facing out of the curve along the line.</summary>
        internal Connector(MEPCurve owner, int end)
        {
            Owner = owner;
            origin = () => ((Line)((LocationCurve)owner.Location).Curve).GetEndPoint(end);
            coordinateSystem = () =>
            {
                var line = (Line)((LocationCurve)owner.Location).Curve;
                var z = end == 0 ? -line.Direction : line.Direction;
                var x = XYZ.BasisZ.CrossProduct(z);
                x = x.IsZeroLength() ? XYZ.BasisX : x.Normalize();
                var transform = Transform.Identity;
                transform.BasisX = x;
                transform.BasisY = z.CrossProduct(x);
                transform.BasisZ = z;
                transform.Origin = line.GetEndPoint(end);
                return transform;
            };
        }

        public Element Owner { get; }
        public XYZ Origin => origin();
        public Transform CoordinateSystem => coordinateSystem();
        public Domain Domain { get; internal set; }
        public ConnectorType ConnectorType { get; internal set; } = ConnectorType.End;
        public ConnectorProfileType Shape { get; internal set; }
        public double Radius { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ConnectorSet AllRefs { get; } = new ConnectorSet();
        public bool IsConnected => AllRefs.Size > 0;

        public void ConnectTo(Connector connector)
        {
            if (!AllRefs.Items.Contains(connector)) AllRefs.Items.Add(connector);
            if (!connector.AllRefs.Items.Contains(this)) connector.AllRefs.Items.Add(this);
        }

        public void DisconnectFrom(Connector connector)
        {
            AllRefs.Items.Remove(connector);
            connector.AllRefs.Items.Remove(this);
        }
    }

    /// <summary>
    /// Revit's Domain also has DomainPiping and DomainElectrical, which are not defined here.
    /// </summary>
    public enum Domain
    {
        DomainUndefined,
        DomainHvac,
        DomainCableTrayConduit,
    }

    public enum ConnectorType
    {
        End,
        Curve,
        Physical,
    }

    public enum ConnectorProfileType
    {
        Round,
        Rectangular,
        Oval,
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : MEPCurve
    {
        internal Duct(Document document, string name) : base(document, name)
        {
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        internal Pipe(Document document, string name) : base(document, name)
        {
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class Conduit : MEPCurve
    {
        internal Conduit(Document document, string name) : base(document, name)
        {
        }
    }

    public class CableTray : MEPCurve
    {
        internal CableTray(Document document, string name) : base(document, name)
        {
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Revit's StructuralType also has Beam, Brace, Column, Footing and UnknownFraming, but only
    /// NonStructural exists here.
    /// </summary>
    public enum StructuralType
    {
        NonStructural,
    }
}
