/*
 * Keeps one downgrade window, created on first request, and shows it with an optional native owner
 * handle after refreshing its view model.
 */
using System;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Downgrade;
using Braletor.Goujianwu.VisualLib.Icons;

namespace Braletor.Goujianwu.UI.Views.Downgrade
{
  /// <summary>
  /// DowngradeWindow.xaml 的交互逻辑
  /// </summary>
  public partial class DowngradeWindow : BaseWindow, IView
  {
    private static DowngradeWindow _instance;

    private System.Windows.Interop.WindowInteropHelper _windowInteropHelper;

    private DowngradeWindow()
    {
      this.Icon = GjwIcons.GJ.AsImageSource(96, 96);
      InitializeComponent();
    }

    public IntPtr? OwnerPtr { get; private set; }

    private System.Windows.Interop.WindowInteropHelper WindowInteropHelper
    {
      get { return _windowInteropHelper ?? (_windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this)); }
    }

    public static DowngradeWindow Get()
    {
      // The constructor is private, so this is the only way to get the window, and repeated calls
      // return the same instance.
      return _instance ?? (_instance = new DowngradeWindow());
    }

    public void Display(IntPtr? owner = null)
    {
      OwnerPtr = owner;
      if (owner.HasValue)
      {
        // A raw window handle cannot go in the WPF Owner property, so it is set through the
        // interop helper.
        WindowInteropHelper.Owner = owner.Value;
      }
      else
      {
        // With no handle given, the WPF Owner is cleared, because the same instance is reused
        // across calls.
        this.Owner = null;
      }

      //获取视图模型，通知视图显示之前，更新数据
      (DataContext as DowngradeViewModel)?.Resume();

      //显示视图
      WindowExtensions.Display(this);
    }
  }
}
