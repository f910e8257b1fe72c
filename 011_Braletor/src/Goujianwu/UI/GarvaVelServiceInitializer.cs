/*
 * Registers the UI's view models and the popup message view with the IoC container: seven through
 * Singleton factories and three through the generic Register call, so they can be resolved later.
 */
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI
{
    public class GarvaVelServiceInitializer : IServiceInitializer
    {
        public void Initialize(IContainer container)
        {
            container.Singleton(() => new PublicViewModel());
            container.Singleton(() => new PrivateViewModel());
            container.Singleton(() => new MainViewModel());
            container.Singleton(() => new LoginViewModel());
            container.Singleton(() => new PopupMessageView());
            container.Singleton(() => new UpgradeViewModel());
            container.Singleton(() => new UploadViewModel());

            // These three go through Register rather than a Singleton factory, so no instance is
            // built here.
            container.Register<CategoryTabViewModel>();
            container.Register<PagerViewModel>();
            container.Register<DetailViewModel>();
        }
    }
}
