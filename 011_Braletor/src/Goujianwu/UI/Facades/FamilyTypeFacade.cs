/*
 * Selectable list item that carries only a family type name for display.
 */
namespace Braletor.Goujianwu.UI.Facades
{
    using Braletor.Goujianwu.UI.Entities;

    public class FamilyTypeFacade : SelectableObject
    {
        public FamilyTypeFacade(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }
    }
}
