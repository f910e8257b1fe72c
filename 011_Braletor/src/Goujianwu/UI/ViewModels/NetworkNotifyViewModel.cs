namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// View model of the network notice shown over a view (NetworkNotifyView); the notice is static text.
    /// </summary>
    public class NetworkNotifyViewModel : BaseViewModel
    {
        public override string Name { get; } = "NetworkNotify";
    }
}
