/*
 * Holds a document and an element id, and looks the element up again on each access instead of
 * keeping a reference to it.
 */
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Entities
{
    public class ElementInfo<T> where T : Element
    {
        protected ElementInfo(Document document, ElementId id)
        {
            Document = document;
            Id = id;
        }

        public T Element => Document.GetElement(Id) as T;

        public ElementId Id { get; }

        protected Document Document { get; }

        /// <summary>
        /// Category stays at -1 until Init copies the element's category id into it, so read it
        /// only after Init; Init needs the element to exist and to have a category.
        /// </summary>
        public BuiltInCategory Category { get; private set; } = (BuiltInCategory)(-1);

        public virtual void Init()
        {
            Category = (BuiltInCategory)Element.Category.Id.IntegerValue;
        }
    }
}
