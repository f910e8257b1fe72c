// Stand-in for the Revit API UI: the selection of a document; with no user to pick, every pick is cancelled.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// Revit's ObjectType also has Nothing, PointOnElement, Edge, Face, LinkedElement and
    /// Subelement, but only Element exists here.
    /// </summary>
    public enum ObjectType
    {
        Element,
    }

    /// <summary>
    /// Revit also offers the Crossing and Directional styles, which are not defined here.
    /// </summary>
    public enum PickBoxStyle
    {
        Enclosing,
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class PickedBox
    {
        internal PickedBox(XYZ min, XYZ max)
        {
            Min = min;
            Max = max;
        }

        public XYZ Min { get; }
        public XYZ Max { get; }
    }

    /// <summary>The selected element ids, kept by the document.</summary>
    public class Selection
    {
        private readonly Document document;

        internal Selection(Document document)
        {
            this.document = document;
        }

        public SelElementSet Elements => new SelElementSet(document);

        public ICollection<ElementId> GetElementIds() => document.Selection.ToList();

        public Reference PickObject(ObjectType objectType) => throw Cancelled();
        public Reference PickObject(ObjectType objectType, string statusPrompt) => throw Cancelled();
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => throw Cancelled();
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => throw Cancelled();
        public IList<Element> PickElementsByRectangle() => throw Cancelled();
        public IList<Element> PickElementsByRectangle(string statusPrompt) => throw Cancelled();
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter) => throw Cancelled();
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt) => throw Cancelled();
        public PickedBox PickBox(PickBoxStyle style) => throw Cancelled();
        public PickedBox PickBox(PickBoxStyle style, string statusPrompt) => throw Cancelled();

        private static Exceptions.OperationCanceledException Cancelled() =>
            new Exceptions.OperationCanceledException("The user aborted the pick operation.");
    }

    public class SelElementSet
    {
        private readonly Document document;

        internal SelElementSet(Document document)
        {
            this.document = document;
        }

        public void Clear() => document.Selection.Clear();

        public void Add(Element element)
        {
            if (!document.Selection.Contains(element.Id)) document.Selection.Add(element.Id);
        }
    }
}
