/*
 * Checks the external event service's registry. Raising a handler type with nothing registered
 * fails. Once two handlers of the same type are registered, a raise runs only the latest one, with
 * the given parameter.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Xunit;

namespace Revit.Tests
{
    public class ExternalEventServiceTests
    {
        /// <summary>
        /// Keeps the parameter it last ran with, so the test can see which instance executed.
        /// </summary>
        private class RenameHandler : ParameterizedExternalEventHandler<string>
        {
            public string Renamed { get; private set; }

            public override void Execute(UIApplication app) => Renamed = EventParameter;

            public override string GetName() => "Rename";
        }

        [Fact]
        public void RaiseRunsTheLatestRegisteredHandlerOfTheTypeWithTheParameter()
        {
            var container = new SimpleContainer();
            container.UseRevitServices();
            var service = container.GetService<IExternalEventService>();
            ExternalEvent.CurrentApplication = new UIApplication(new Application("2020"));

            // Nothing registered yet: no raise.
            Assert.False(service.Raise<RenameHandler, string>("Door"));
            Assert.False(service.Raise<RenameHandler>());

            var first = new RenameHandler();
            var second = new RenameHandler();
            Assert.True(service.Register(first));
            Assert.True(service.Register(second));

            Assert.True(service.Raise<RenameHandler, string>("Door"));
            // first stays null because registering second replaced it for this handler type.
            Assert.Null(first.Renamed);
            Assert.Equal("Door", second.Renamed);
            // The container gives back the same service instance, the one that holds the
            // registrations.
            Assert.Same(service, container.GetService<IExternalEventService>());
        }
    }
}
