// Stand-in for the Revit API: MEP curves (ducts, pipes, conduits, cable trays), their connectors and the structural type enum.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class MEPCurve : Element
    {
        internal MEPCurve(Document document, string name) : base(document, name)
        {
        }

        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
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
        internal Connector(Element owner, XYZ origin, Transform coordinateSystem)
        {
            Owner = owner;
            Origin = origin;
            CoordinateSystem = coordinateSystem;
        }

        public Element Owner { get; }
        public XYZ Origin { get; }
        public Transform CoordinateSystem { get; }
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
    public enum StructuralType
    {
        NonStructural,
    }
}
