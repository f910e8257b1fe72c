/*
 * Login-requiring browser command for GlobalMeta's WishListLink; BrowserCommand appends the from
 * parameter only for this exact type.
 */
using Braletor.Goujianwu.Core.Config;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class WishCommand : BrowserCommand
    {
        #region Fields

        private GlobalMeta _meta;

        #endregion

        public WishCommand()
        {
            Url = Meta?.WishListLink;
            Authentication = true;
        }

        private GlobalMeta Meta
        {
            get { return _meta ?? (_meta = Container.GetService<GlobalMeta>()); }
        }
    }
}
