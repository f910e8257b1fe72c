using Autodesk.Revit.ApplicationServices;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Plugins
{
    /// <summary>
    /// Interface which denotes the Goujianwu plugin
    /// </summary>
    public interface IGoujianwuPlugin
    {
        /// <summary>
        /// The start entry of the plugin
        /// </summary>
        /// <param name="app"><see cref="Autodesk.Revit.ApplicationServices.Application"/></param>
        /// <returns>The plugin can start to process,
        /// if return<c>true</c>, otherwise, return <c>false</c> and don't process the plugin</returns>
        bool Begin(Application app);

        /// <summary>
        /// The end entry of the plugin
        /// </summary>
        /// <param name="app"><see cref="Autodesk.Revit.ApplicationServices.Application"/></param>
        /// <returns>Succeed to end, return <c>true</c>, otherwise <c>false</c>,but no exception will return to addin</returns>
        bool End(Application app);
    }
}
