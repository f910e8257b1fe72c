/*
 * Keeps one release-history window for the whole process; callers reach it through Get, and
 * closing it only hides it, so the same instance can be shown again.
 */
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.VisualLib.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class ReleaseHistoryView : ModalWindow, IView
    {
        private static readonly ReleaseHistoryView Instance = new ReleaseHistoryView();
        private ReleaseHistoryView()
        {
            this.Icon = GjwIcons.GJ.AsImageSource(96, 96);
            InitializeComponent();
            Closing += ReleaseHistoryView_Closing;
        }
        public static ReleaseHistoryView Get()
        {
            return Instance;
        }
        private void ReleaseHistoryView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window alive, because a closed WPF window cannot be
            // shown again.
            e.Cancel = true;
            this.Hide();
        }
    }
}
