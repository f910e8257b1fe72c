// Stand-in for the Revit API UI: external events, whose Raise runs the handler with the host's UI application.
using System;

namespace Autodesk.Revit.UI
{
    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest
    {
        Accepted,
        Pending,
        Denied,
        TimedOut,
    }

    public class ExternalEvent
    {
        private readonly IExternalEventHandler handler;

        private ExternalEvent(IExternalEventHandler handler)
        {
            this.handler = handler;
        }

        /// <summary>The UI application handlers run with; the host sets it. While it is unset, Raise is denied.</summary>
        public static UIApplication CurrentApplication { get; set; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler ?? throw new ArgumentNullException(nameof(handler)));

        /// <summary>
        /// Runs the handler at once, on the calling thread (Revit would run it at its next idle moment). As in Revit,
        /// an exception of the handler does not reach the caller: it is written to the error output.
        /// </summary>
        public ExternalEventRequest Raise()
        {
            var application = CurrentApplication;
            if (application == null) return ExternalEventRequest.Denied;
            try
            {
                handler.Execute(application);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("External event " + handler.GetName() + " failed: " + e);
            }
            return ExternalEventRequest.Accepted;
        }
    }
}
