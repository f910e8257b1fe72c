/*
 * Opens any non-blank URL string passed as the command parameter, without authentication.
 */
namespace Braletor.Goujianwu.UI.Commands
{
    public class ExternalLinkCommand : BrowserCommand
    {
        public ExternalLinkCommand()
        {
            Authentication = false;
        }

        public override void Execute(object parameter)
        {
            var url = parameter as string;

            if (null == url || string.IsNullOrWhiteSpace(url))
                return;

            // Storing the parameter as Url lets the base Execute open it.
            Url = url;

            base.Execute(parameter);
        }
    }
}
