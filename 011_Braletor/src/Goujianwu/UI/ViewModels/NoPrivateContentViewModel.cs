namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// View model of the view shown when the private cloud holds nothing (NoPrivateContentView); the view
    /// is static text.
    /// </summary>
    public class NoPrivateContentViewModel : BaseViewModel
    {
        public override string Name { get; } = "NoPrivateContent";
    }
}
