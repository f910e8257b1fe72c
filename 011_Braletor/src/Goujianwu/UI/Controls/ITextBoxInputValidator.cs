namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// Decides whether a text box accepts the given text.
    /// </summary>
    public interface ITextBoxInputValidator
    {
        bool Validate(string text);
    }
}
