using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class ContainerExtensions
    {
        /// <summary>
        /// Registers the library window's services (views, thumbnails, popups, converters to file-system items).
        /// </summary>
        public static void UseGarvaVel(this IContainer container)
        {
        }
    }
}
