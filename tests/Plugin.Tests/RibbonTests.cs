using System;
using System.Linq;
using Autodesk.Windows;
using Braletor.RalreNix.CloudRibbon;
using Braletor.RalreNix.CloudRibbon.CloudCommands;
using Braletor.RalreNix.Commands;
using Braletor.RalreNix.Services;
using Xunit;

namespace Plugin.Tests
{
    [Collection("Plugin")]
    public class RibbonTests
    {
        private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;
        private readonly PluginFixture _fixture;

        public RibbonTests(PluginFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// At start the plugin puts the library tab on the ribbon: the product panel of library buttons, the recent
        /// family gallery's panel moved before it, then the panel the server's cloud ribbon describes, its buttons in
        /// the order given, each with its command data as parameter and bound to the cloud command of that data.
        /// Under Mono (no PresentationCore) the galleries' items (FamilyData, which holds a WPF ImageSource) and the
        /// cloud commands (CloudCommandFactory makes every cloud command, PopUpWindowCloudCommand holds WPF windows)
        /// cannot be loaded: there the recent panels are missing and the cloud buttons stay without a command.
        /// </summary>
        [Fact]
        public void RibbonIsBuiltFromTheCommandsAndTheServersCloudRibbon()
        {
            var tab = ComponentManager.Ribbon.Tabs.Single(t => t.Title == "构件坞");
            Assert.Equal(OnMono ? new[] { "构件库", "云端" } : new[] { "最近使用", "构件库", "云端" }, tab.Panels.Select(p => p.Source.Title));

            var product = tab.Panels.Single(p => p.Source.Title == "构件库").Source.Items;
            Assert.IsType<PublicLibraryCommand>(((RibbonButton) product.Single(i => i.Id == "PublicLibrary")).CommandHandler);
            Assert.IsType<SearchCommand>(product.OfType<RibbonTextBox>().Single().CommandHandler);

            var cloud = tab.Panels.Single(p => p.Source.Title == "云端").Source.Items.Cast<RibbonButton>().ToList();
            Assert.Equal(new[] { "CloudHome", "CloudMine" }, cloud.Select(b => b.Id));
            Assert.Equal(new[] { "官网", "我的空间" }, cloud.Select(b => b.Text));
            Assert.Equal(_fixture.BaseUrl + "/static/index.html", ((CloudCommandData) cloud[0].CommandParameter).NavigateUrl);
            Assert.True(((CloudCommandData) cloud[1].CommandParameter).NavigateWithAuth);
            Assert.Equal("我的空间", cloud[1].ToolTip);
            Assert.Equal("在浏览器中打开构件坞官网", ((RibbonToolTip) cloud[0].ToolTip).ExpandedContent);
            if (!OnMono) Assert.All(cloud, b => Assert.IsType<NavigateCloudCommand>(b.CommandHandler));
        }

        [Fact]
        public void RibbonFactoryMakesMissingPanelsOnlyWhenAskedAndMovesThem()
        {
            var factory = new RibbonFactory();
            Assert.Null(factory.FindPanel("RulesTab", "A", false));
            var a = factory.FindPanel("RulesTab", "A", true);
            var b = factory.FindPanel("RulesTab", "B", true);
            Assert.Same(a, factory.FindPanel("RulesTab", "A", false));

            factory.MovePanelBefore("B", "RulesTab", "A");

            Assert.Equal(new[] { b, a }, ComponentManager.Ribbon.Tabs.Single(t => t.Id == "RulesTab").Panels);
            ComponentManager.Ribbon.Tabs.Remove(ComponentManager.Ribbon.Tabs.Single(t => t.Id == "RulesTab"));
        }
    }
}
