// Stand-in for the Revit API: element ids, elements, families, symbols, instances, views, categories and parameters kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public static ElementId InvalidElementId { get; } = new ElementId(-1);

        public int IntegerValue { get; }

        public bool Equals(ElementId other) => !(other is null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();

        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>An element registers itself in its document's element table when created.</summary>
    public class Element
    {
        private readonly Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();
        private readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        private string name;

        internal Element(Document document, string name)
        {
            Document = document;
            this.name = name;
            Id = document.Register(this);
        }

        public ElementId Id { get; }
        public Document Document { get; }
        public virtual Category Category => null;
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        public Location Location { get; internal set; }
        public bool IsValidObject => Document.GetElement(Id) == this;

        public string Name
        {
            get => name;
            set
            {
                name = value;
                Document.Modified(Id);
            }
        }

        public virtual ElementId GetTypeId() => ElementId.InvalidElementId;

        /// <summary>Parameters are made on first use and keep the value last set.</summary>
        public Parameter get_Parameter(string parameterName)
        {
            // A name the element lacks gets a new empty parameter here, where Revit's lookup by
            // name gives null.
            if (!parameters.TryGetValue(parameterName, out var parameter))
            {
                parameters[parameterName] = parameter = new Parameter(this);
            }
            return parameter;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterId == BuiltInParameter.INVALID ? null : get_Parameter(parameterId.ToString());

        /// <summary>No geometry is held, so there is no box.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => null;

        /// <summary>
        /// Every call gives an empty geometry element, whatever the element and options, where
        /// Revit gives the element's own geometry.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => new GeometryElement();

        public Entity GetEntity(Schema schema) => entities.TryGetValue(schema.GUID, out var entity) ? entity.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            entities[entity.Schema.GUID] = entity.Copy();
            Document.Modified(Id);
        }
    }

    public class ElementType : Element
    {
        internal ElementType(Document document, string name) : base(document, name)
        {
        }

        /// <summary>No preview is rendered: a plain blank image of the size asked.</summary>
        public Bitmap GetPreviewImage(Size size) => new Bitmap(size.Width, size.Height);
    }

    public class Family : Element
    {
        internal Family(Document document, string name, string sourcePath) : base(document, name)
        {
            SourcePath = sourcePath;
        }

        /// <summary>The .rfa file the family was loaded from.</summary>
        internal string SourcePath { get; set; }

        public bool IsEditable => true;
        public Category FamilyCategory { get; set; }
        public override Category Category => FamilyCategory;

        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Document.Symbols(this).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        internal FamilySymbol(Family family, string name) : base(family.Document, name)
        {
            Family = family;
        }

        public Family Family { get; }
        public bool IsActive { get; private set; }
        public override Category Category => Family.FamilyCategory;

        public void Activate()
        {
            IsActive = true;
            Document.Modified(Id);
        }
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance(Document document, FamilySymbol symbol, XYZ point) : base(document, symbol?.Name)
        {
            Symbol = symbol;
            Location = new LocationPoint(point);
        }

        public FamilySymbol Symbol { get; }
        public MEPModel MEPModel { get; } = new MEPModel();
        public override Category Category => Symbol?.Category;
        public override ElementId GetTypeId() => Symbol?.Id ?? ElementId.InvalidElementId;
    }

    public class Level : Element
    {
        internal Level(Document document, string name) : base(document, name)
        {
        }
    }

    public class View : Element
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        internal View(Document document, string name) : base(document, name)
        {
        }

        /// <summary>
        /// Fixed to the Z axis for every view, where Revit gives each view its own direction.
        /// </summary>
        public XYZ ViewDirection => XYZ.BasisZ;

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings) =>
            overrides[elementId] = overrideGraphicSettings;

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) =>
            overrides.TryGetValue(elementId, out var settings) ? settings : new OverrideGraphicSettings();
    }

    public class OverrideGraphicSettings
    {
        public int SurfaceTransparency { get; private set; }
        public Color FillColor { get; private set; }
        public ElementId FillPatternId { get; private set; } = ElementId.InvalidElementId;
        public Color ProjectionLineColor { get; private set; }

        /// <summary>
        /// No range check on transparency here, where Revit rejects values outside 0 to 100.
        /// </summary>
        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) => Set(() => SurfaceTransparency = transparency);
        public OverrideGraphicSettings SetFillColor(Color color) => Set(() => FillColor = color);
        public OverrideGraphicSettings SetFillPatternId(ElementId fillPatternId) => Set(() => FillPatternId = fillPatternId);
        public OverrideGraphicSettings SetProjectionLineColor(Color color) => Set(() => ProjectionLineColor = color);

        private OverrideGraphicSettings Set(Action set)
        {
            set();
            return this;
        }
    }

    public class FillPatternElement : Element
    {
        internal FillPatternElement(Document document, string name) : base(document, name)
        {
        }

        /// <summary>
        /// A new pattern on each call, with IsSolidFill false, where Revit gives the element's
        /// stored pattern and reports solid fills as solid.
        /// </summary>
        public FillPattern GetFillPattern() => new FillPattern();
    }

    public class FillPattern
    {
        public bool IsSolidFill { get; internal set; }
    }

    public class RevitLinkInstance : Element
    {
        internal RevitLinkInstance(Document document, string name) : base(document, name)
        {
        }

        /// <summary>
        /// Always the identity here, where Revit gives the transform that places the linked model.
        /// </summary>
        public Transform GetTotalTransform() => Transform.Identity;
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point)
        {
            Point = point;
        }

        public XYZ Point { get; internal set; }
    }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; set; }
    }

    public class Reference
    {
        internal Reference(ElementId elementId)
        {
            ElementId = elementId;
        }

        public ElementId ElementId { get; }
    }

    /// <summary>A category of a document; <see cref="GetCategory"/> makes the ones a document is asked for.</summary>
    public class Category
    {
        internal Category(ElementId id, string name)
        {
            Id = id;
            Name = name;
        }

        public ElementId Id { get; }
        public string Name { get; }
        public Category Parent { get; internal set; }
        public CategoryType CategoryType { get; internal set; } = CategoryType.Model;
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();

        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            var id = new ElementId((int)categoryId);
            foreach (Category category in document.Settings.Categories)
            {
                if (category.Id == id) return category;
            }
            var created = new Category(id, categoryId.ToString().Replace("OST_", ""));
            document.Settings.Categories.Items.Add(created);
            return created;
        }
    }

    public enum CategoryType
    {
        Model,
        Annotation,
    }

    public class CategoryNameMap : IEnumerable
    {
        internal List<Category> Items { get; } = new List<Category>();
        public int Size => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class Categories : CategoryNameMap
    {
        internal Categories()
        {
        }
    }

    public class Settings
    {
        internal Settings()
        {
        }

        public Categories Categories { get; } = new Categories();
    }

    /// <summary>Keeps the value last set.</summary>
    public class Parameter
    {
        private readonly Element owner;
        private object value;

        internal Parameter(Element owner)
        {
            this.owner = owner;
        }

        public bool HasValue => value != null;
        public string AsString() => value as string;
        public int AsInteger() => value is int i ? i : 0;
        public double AsDouble() => value is double d ? d : 0;
        /// <summary>
        /// Each Set returns true, and a parameter holds whichever kind of value was set last, where
        /// a Revit parameter has one storage type.
        /// </summary>
        public bool Set(string text) => Store(text);
        public bool Set(int number) => Store(number);
        public bool Set(double number) => Store(number);

        private bool Store(object newValue)
        {
            value = newValue;
            owner.Document.Modified(owner.Id);
            return true;
        }
    }

    public enum BuiltInCategory
    {
        OST_Walls = -2000001,
        OST_Floors = -2000002,
        OST_Roofs = -2000003,
        OST_RoofSoffit = -2000004,
        OST_Ceilings = -2000005,
        OST_StructuralFraming = -2000006,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
    }
}
