/*
 * Popup that never times out and forwards progress values to its controller's reporter, dropping
 * them until a controller is attached.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    using System;

    internal class ProgressPopupMessage : PopupMessage, IProgress<double>
    {
        public ProgressPopupMessage()
        {
            this.Timeout = TimeSpan.MaxValue;
        }

        public void Report(double value)
        {
            this.Controller?.GetProgressReporter()?.Report(value);
        }
    }
}
