/*
 * Finds tabs on Revit's ribbon and panels on them, and adds missing ones when create is set.
 * MovePanelBefore looks the panels up with create off, so reordering never adds anything.
 */
using System.Linq;
using Autodesk.Windows;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.Services
{
    /// <summary>
    /// Works on Revit's ribbon (<see cref="ComponentManager.Ribbon"/>): tabs and panels are matched by
    /// id or title, so a built-in tab such as "Modify" is found by its id.
    /// </summary>
    internal class RibbonFactory : IRibbonFactory
    {
        public RibbonPanel FindPanel(string tabName, string panelName, bool create)
        {
            var tab = FindTab(tabName, create);
            if (tab == null) return null;
            // Panels match by their source's Name or Title rather than Id, and the first match
            // wins.
            var panel = tab.Panels.FirstOrDefault(p => p.Source?.Name == panelName || p.Source?.Title == panelName);
            if (panel == null && create)
            {
                panel = new RibbonPanel { Source = new RibbonPanelSource { Id = panelName, Name = panelName, Title = panelName } };
                tab.Panels.Add(panel);
            }
            return panel;
        }

        public void MovePanelBefore(string panelName, string tabName, string beforePanelName)
        {
            var tab = FindTab(tabName, false);
            var panel = FindPanel(tabName, panelName, false);
            var before = FindPanel(tabName, beforePanelName, false);
            if (tab == null || panel == null || before == null || panel == before) return;
            tab.Panels.Remove(panel);
            // The index of before is read after the removal, so the panel lands just ahead of it
            // from either side. For A, B, C with C moved before A, A sits at 0 and the result is
            // C, A, B.
            tab.Panels.Insert(tab.Panels.IndexOf(before), panel);
        }

        private static RibbonTab FindTab(string tabName, bool create)
        {
            // Tabs, unlike panels, match by Id.
            var tab = ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == tabName || t.Title == tabName);
            if (tab == null && create)
            {
                tab = new RibbonTab { Id = tabName, Name = tabName, Title = tabName };
                ComponentManager.Ribbon.Tabs.Add(tab);
            }
            return tab;
        }
    }
}
