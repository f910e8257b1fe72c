/*
 * Contract for an object whose folded state can be read and set.
 */
namespace Braletor.Goujianwu.UI.Interfaces
{
    internal interface IFoldable 
    {
        bool IsFolded { get; set; }
    }
}
