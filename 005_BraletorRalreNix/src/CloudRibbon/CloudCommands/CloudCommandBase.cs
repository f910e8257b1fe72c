/*
 * Runs ribbon commands described by cloud data and reports their use for analytics. WPF or the
 * ribbon calls Execute(object), which pulls the CloudCommandData out of the parameter and hands it
 * to the subclass's Execute together with a tracking callback. The subclass decides when to call
 * that callback, normally after its action succeeds. IsMatched lets a caller choose the subclass
 * whose CommandType equals the data's Type.
 */
using System;
using System.Windows.Input;
using Autodesk.Windows;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.CloudRibbon.CloudCommands
{
    internal abstract class CloudCommandBase : RuntimeObject, ICommand
    {
        protected abstract string CommandType { get; }

        private IAnalyzeService AnalyzeService => Container.GetService<IAnalyzeService>();

        protected abstract void Execute(CloudCommandData commandData, Action onExecuted);

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // 在绑定的时候设定为CommandParameter可能会因为有特殊字符等情况导致程序中，导致设置失败。
            // 所以换一个方式直接设置Button的Parameter=CloudCommandData也是为了降低这种可能性。
            var cloudCommandData = parameter as CloudCommandData ?? (parameter as RibbonButton)?.CommandParameter as CloudCommandData;
            if (cloudCommandData == null)
            {
                return;
            }
            // This lambda is not run here. The subclass invokes it, so tracking fires only if the
            // subclass reaches that point.
            Execute(cloudCommandData, () => 
            {
                // A missing Track, or an IsOn that is null, counts as off.
                if (cloudCommandData?.Track?.IsOn ?? false)
                {
                    AnalyzeService.Track(cloudCommandData?.Track?.EventName, cloudCommandData?.Track?.EventParam);
                }
            });
        }

        public virtual bool IsMatched(CloudCommandData commandData)
        {
            // The match ignores case, so "POPUPWINDOW" still selects the "popUpWindow" command.
            // When commandData is null, Type is null and the result is false.
            return
                string.Equals(commandData?.Type, CommandType, StringComparison.InvariantCultureIgnoreCase);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
