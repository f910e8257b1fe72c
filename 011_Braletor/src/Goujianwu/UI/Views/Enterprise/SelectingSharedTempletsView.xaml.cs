/*
 * Runs a modal window for picking .rte files to upload as shared templets, working through a
 * SelectingSharedTempletsViewModel held in its DataContext. Files dropped onto the upload region
 * go into the view model's FilePathList and SelectedFilePaths. The header check box pushes its
 * state onto every entry of UploadFilesList. The confirm command starts the upload, and the cancel
 * command empties those lists. Every close is turned into a hide, so the shared instance returned
 * by Get keeps its state between showings. When the thread is not in a modal loop, both commands
 * only hide the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Enterprise;
using Braletor.Goujianwu.VisualLib.Icons;


namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    /// <summary>
    /// SelectingSharedTempletsView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectingSharedTempletsView : ModalWindow, IView
    {
        /// <summary>
        /// Created once with the type, and Get hands out this same object; because closing only
        /// hides it, the view model's lists survive from one showing to the next.
        /// </summary>
        private static SelectingSharedTempletsView Instance = new SelectingSharedTempletsView();
        

        public override ICommand CancelCommand { get; }

        public override ICommand ConfirmCommand { get; }


        public SelectingSharedTempletsView()
        {
            Icon = GjwIcons.GJ.AsImageSource(96, 96);
            InitializeComponent();

            // Inside a modal loop, setting DialogResult asks the window to close, and the Closing
            // handler turns that into hiding. The upload then starts with whatever the view model
            // holds. Outside a modal loop the window is only hidden and nothing is uploaded.
            ConfirmCommand = new DelegateCommand((parameter) =>
            {
                if (ComponentDispatcher.IsThreadModal)
                {
                    DialogResult = true;
                    var datacontext = DataContext as SelectingSharedTempletsViewModel;
                    if (datacontext != null)
                    {
                        datacontext.StartUpload();
                    }
                }
                else
                {
                    Hide();
                }
            }, (parameter) =>
            {
                return true;
            });

            // Inside a modal loop this empties all three file lists and resets the expander and
            // select-all flags, so the next showing of the shared instance starts fresh. Like
            // Confirm, it sets DialogResult to true.
            CancelCommand = new DelegateCommand((parameter) =>
            {
                if (ComponentDispatcher.IsThreadModal)
                {
                    DialogResult = true;
                    var datacontext = DataContext as SelectingSharedTempletsViewModel;
                    if (datacontext != null)
                    {
                        datacontext.SelectedFilePaths.Clear();
                        datacontext.FilePathList.Clear();
                        datacontext.UploadFilesList.Clear();
                        datacontext.IsCategoryListExpanded = false;
                        datacontext.IsAllChecked = false;
                    }
                }
                else
                {
                    Hide();
                }
            });
            Closing += SelectingSharedTempletsView_Closing;
        }

        void SelectingSharedTempletsView_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling every close keeps the shared instance usable; the window is hidden
            // instead of closed.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

        public static SelectingSharedTempletsView Get()
        {
            return Instance;
        }

        private void DragResourceToDrop(object sender, DragEventArgs e)
        {
            string[] fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
            var datacontext = DataContext as SelectingSharedTempletsViewModel;
            if (datacontext != null)
            {
                foreach (var fileName in fileNames)
                {
                    // A name is added only if its extension is exactly ".rte" and it is not
                    // already listed. The comparison is ordinal and case-sensitive, so "a.RTE" is
                    // skipped. Each accepted name goes into both the full list and the selected
                    // list, and dropping the same file twice leaves one entry.
                    if (".rte" == System.IO.Path.GetExtension(fileName) && !datacontext.FilePathList.Contains(fileName))
                    {
                        datacontext.FilePathList.Add(fileName);
                        datacontext.SelectedFilePaths.Add(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// These explicit IView members forward to the window's own DataContext, Dispatcher and
        /// events, so callers typed as IView reach the same state.
        /// </summary>
        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
        Dispatcher IView.Dispatcher
        {
            get { return base.Dispatcher; }
        }
        event EventHandler IView.Initialized
        {
            add { base.Initialized += value; }
            remove { base.Initialized -= value; }
        }
        event RoutedEventHandler IView.Loaded
        {
            add { base.Loaded += value; }
            remove { base.Loaded -= value; }
        }
        event RoutedEventHandler IView.Unloaded
        {
            add { base.Unloaded += value; }
            remove { base.Unloaded -= value; }
        }

        /// <summary>
        /// Allows a link effect only for file-drop data; any other drag data gets None, so it
        /// cannot be dropped. DragEnter below applies the same rule.
        /// </summary>
        private void UploadRegion_OnDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void UploadRegion_OnDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void AllChecking_OnCheckChanged(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) state counts as unchecked, so in that case every entry is
            // deselected.
            var checkAll = AllChecking.IsChecked == true;
           
            var datacontext = DataContext as SelectingSharedTempletsViewModel;
            if (datacontext != null)
            {
                foreach (UploadEntityFacade facade in datacontext.UploadFilesList)
                {
                    facade.IsSelected = checkAll;
                }
            }
           
           
        }

        /// <summary>
        /// If a click leaves the box indeterminate, it is forced to unchecked, so the user only
        /// moves between checked and unchecked. For example, a checked three-state box would
        /// normally move to null on click; here it ends as false.
        /// </summary>
        private void AllChecking_OnClick(object sender, RoutedEventArgs e)
        {
            var eventSender = e.Source as CheckBox;
            if (eventSender.IsChecked.HasValue == false)
            {
                eventSender.IsChecked = false;
            }
        }
    }
}
