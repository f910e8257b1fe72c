/*
 * Exception handler attribute that reports a handled exception by showing its Translation text
 * instead of the exception's own message. It uses the registered IViewService dialog, parented to
 * the Revit window and with a single close button, and falls back to Revit's TaskDialog when no
 * such service is registered.
 */
using System;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Exceptions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Revit.UI;

namespace Braletor.Goujianwu.Revit.Exceptions
{
    public class TaskDialogTranslationExceptionHandlerAttribute : TranslationExceptionHandlerAttribute
    {
        public TaskDialogTranslationExceptionHandlerAttribute(Type exceptionType, string message, string translation) :
            base(exceptionType, message, translation)
        {
        }

        public override bool Handle(Exception exception)
        {
            var service = SimpleContainer.Container.GetService<IViewService>();
            if (service != null)
            {
                var window = new RevitWindow();
                var messageDialogData = new MessageDialogData("提示", Translation, window.WindowHandle)
                {
                    ShowCancelButton = false,
                    ConfirmButtonText = "关闭"
                };
                service.ShowMessageDialog(messageDialogData);
            }
            else
            {
                TaskDialog.Show("提示", Translation);
            }
            // Reports the exception as handled on both paths, whichever dialog was shown.
            return true;
        }
    }
}
