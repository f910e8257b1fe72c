/*
 * Shows one cached dialog that tells the user that downgrading a family file failed. Callers take
 * the instance from Get and call Display with the source name and an optional native owner handle.
 * Display sets the owner, fills SourceRfaName and FailureText, whose setters raise PropertyChanged
 * so the XAML bindings pick up the new text, and then shows the window. ConfirmCommand hides the
 * window rather than closing it, so the same instance can be displayed again later.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Annotations;
using Braletor.Goujianwu.VisualLib.Icons;

namespace Braletor.Goujianwu.UI.Views.Downgrade
{
    /// <summary> DowngradeNotifyFailureDialog.xaml 的交互逻辑。 </summary>
    public partial class DowngradeNotifyFailureDialog : BaseWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first Get and then holds that window
        /// from then on.
        /// </summary>
        private static DowngradeNotifyFailureDialog _instance;

        private ICommand _confirmCommand;
        private string _failureText;

        private string _sourceRfaName;

        private WindowInteropHelper _windowInteropHelper;

        /// <summary> 公共构造。 </summary>
        public DowngradeNotifyFailureDialog()
        {
            Icon = GjwIcons.GJ.AsImageSource();
            InitializeComponent();
        }

        /// <summary>
        /// Creates the window lazily on first access, so every later Get returns the same object.
        /// </summary>
        private static DowngradeNotifyFailureDialog Instance => _instance ?? (_instance = new DowngradeNotifyFailureDialog());

        /// <summary>
        /// Hiding instead of closing keeps the cached window reusable, because a WPF window that
        /// has been closed cannot be shown again.
        /// </summary>
        public ICommand ConfirmCommand => _confirmCommand ??
                                          (_confirmCommand =
                                              new DelegateCommand(parameter => Hide()));

        /// <summary> 降级失败原因。 </summary>
        public string FailureText
        {
            get => _failureText;
            set
            {
                _failureText = value;
                OnPropertyChanged();
            }
        }

        /// <summary> 源族名称。 </summary>
        public string SourceRfaName
        {
            get => _sourceRfaName;
            set
            {
                _sourceRfaName = value;
                OnPropertyChanged();
            }
        }

        /// <summary> 窗口交互助手。 </summary>
        private WindowInteropHelper WindowInteropHelper => _windowInteropHelper ??
                                                           (_windowInteropHelper = new WindowInteropHelper(this));

        /// <inheritdoc/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary> 获得单例对象。 </summary>
        /// <returns> <see cref="DowngradeNotifyFailureDialog"/>。 </returns>
        public static DowngradeNotifyFailureDialog Get() { return Instance; }

        /// <summary> 显示对话框。 </summary>
        /// <param name="sourceName"> 源族名称。 </param>
        /// <param name="owner"> 隶属窗口的句柄。 </param>
        public void Display(string sourceName, IntPtr? owner = null)
        {
            // With a handle, the native owner is set through the interop helper; without one, any
            // WPF Owner left over from an earlier display is cleared.
            if (owner is { } _owner)
                WindowInteropHelper.Owner = _owner;
            else
                Owner = null;
            SourceRfaName = sourceName;
            // The source name is embedded between Chinese quotation marks; for example, sourceName
            // "A" gives text that begins with “A”降级失败.
            FailureText = $"“{sourceName}”降级失败，请检查族文件是否正常或选择其他族文件进行尝试。";
            this.Display();
        }

        /// <summary> 触发属性更改通知。 </summary>
        /// <param name="propertyName"> 属性名称。 </param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling setter's name, such as FailureText, so only
            // that binding refreshes; the event fires on every assignment, even when the value is
            // unchanged.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
