using Autodesk.Windows;

namespace Braletor.RalreNix.Interfaces
{
    /// <summary>
    /// Finds (or makes) the ribbon's tabs and panels by name and orders the panels of a tab.
    /// </summary>
    internal interface IRibbonFactory
    {
        /// <summary>
        /// The panel named panelName on the tab named tabName; when either is missing, it is
        /// created if create is set, else null is returned.
        /// </summary>
        RibbonPanel FindPanel(string tabName, string panelName, bool create);

        /// <summary>
        /// Moves the panel right before the panel named beforePanelName on the same tab; nothing
        /// happens when either panel is missing.
        /// </summary>
        void MovePanelBefore(string panelName, string tabName, string beforePanelName);
    }
}
