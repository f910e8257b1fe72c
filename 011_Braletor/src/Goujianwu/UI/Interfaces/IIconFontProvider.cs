/*
 * Maps an icon name to the character that draws it in an icon font.
 */
namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IIconFontProvider
    {
        char GetIconFontCharacter(string name);
    }
}
