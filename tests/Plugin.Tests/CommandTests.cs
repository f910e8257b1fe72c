using System;
using System.Linq;
using System.Threading;
using Autodesk.Windows;
using Xunit;

namespace Plugin.Tests
{
    [Collection("Plugin")]
    public class CommandTests
    {
        private readonly PluginFixture _fixture;

        public CommandTests(PluginFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// A library button's command can execute only while a document is open; executing it sends its UI event
        /// (recorded by the server) before it asks the library window for its page.
        /// </summary>
        [Fact]
        public void LibraryCommandSendsItsUIEventAndNeedsAnActiveDocument()
        {
            var button = (RibbonButton) ComponentManager.Ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Source.Items)
                .Single(i => i.Id == "PublicLibrary");
            var document = _fixture.OpenProject();

            Assert.True(button.CommandHandler.CanExecute(button));
            button.CommandHandler.Execute(button);
            Assert.True(SpinWait.SpinUntil(() => _fixture.Get("/feedback?kind=uievent").Contains("Desktop_Revit_Ribbon/PublicLibrary"),
                TimeSpan.FromSeconds(10)));

            document.Close(false);
            Assert.False(button.CommandHandler.CanExecute(button));
        }
    }
}
