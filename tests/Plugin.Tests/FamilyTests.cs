using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.RalreNix;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Extensions;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Schemas;
using Xunit;

namespace Plugin.Tests
{
    [Collection("Plugin")]
    public class FamilyTests
    {
        private readonly PluginFixture _fixture;

        public FamilyTests(PluginFixture fixture)
        {
            _fixture = fixture;
        }

        private IFamilyTaskService Tasks => _fixture.Container.GetService<IFamilyTaskService>();

        private IExternalEventService Events => _fixture.Container.GetService<IExternalEventService>();

        /// <summary>A family file of the server's data under the given name (the family is named after its file).</summary>
        private string FamilyFile(string name)
        {
            var file = Path.Combine(Path.GetTempPath(), "plugin-tests-families", Guid.NewGuid().ToString(), name + ".rfa");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(Path.Combine(_fixture.DataFolder, "files", "1001-2020.rfa"), file);
            return file;
        }

        /// <summary>
        /// What the content apply service hands to Revit: the load event loads the queued file into the active
        /// document, the place event places a symbol of it and stamps the family with its last use time.
        /// </summary>
        [NotOnMonoFact("MessageDialogData (its System.Windows.TextAlignment), which both handlers' methods use for their dialogs")]
        public void LoadAndPlaceEventsPutTheFamilyIntoTheActiveDocument()
        {
            var document = _fixture.OpenProject();
            var file = FamilyFile("Door");

            Tasks.AddTask(new FamilyLoadingTask { FilePath = file });
            Family loaded = null;
            Assert.True(Events.Raise<LoadFamilyEventHandler, Action<Family>>(family => loaded = family));
            Assert.Equal("Door", loaded?.Name);
            Assert.Same(loaded, document.FindFamily("Door"));

            Tasks.AddTask(new FamilyPlacingTask { FamilyFilePath = file, FamilyName = "Door.rfa", FamilyId = loaded.Id, FamilyTypeName = "Door" });
            var placed = new TaskCompletionSource<FamilyPlacingTask>();
            Assert.True(Events.Raise<PlaceFamilySymbolEventHandler, Action<FamilyPlacingTask>>(task => placed.TrySetResult(task)));
            Assert.True(placed.Task.Wait(TimeSpan.FromSeconds(10)));

            var instance = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            Assert.Equal("Door", instance.Symbol.Family.Name);
            var stamp = double.Parse(loaded.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.LastUseTimeFieldName), CultureInfo.InvariantCulture);
            Assert.InRange(Constants.StartTime.AddSeconds(stamp), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        /// <summary>
        /// A family of the server's content loaded with two types, both stamped with the content's RfaId (as the
        /// place event stamps them): the family-symbol cache finds each type by the RfaId and its name, so placing
        /// either type again reuses it.
        /// </summary>
        [Fact]
        public void EachTypeOfALoadedContentIsFoundByItsRfaIdAndName()
        {
            var document = _fixture.OpenProject();
            var file = FamilyFile("Shelf");
            var symbols = new[] { "600", "900" }.Select(name =>
            {
                FamilySymbol symbol;
                using (var transaction = new Transaction(document, "Load Family Symbol"))
                {
                    transaction.Start();
                    document.LoadFamilySymbol(file, name, out symbol);
                    transaction.Commit();
                }
                symbol.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, "1001");
                return symbol;
            }).ToArray();
            var cache = _fixture.Container.GetService<IFamilySymbolCache>();

            Assert.Equal(symbols.Select(symbol => (int?)symbol.Id.IntegerValue), symbols.Select(symbol => cache.GetFamilySymbolId(1001, symbol.Name)));
        }

        /// <summary>
        /// A family stamped with its last use time (as the place event stamps the family it placed) is a recent
        /// content; removing it from the recent contents runs the remove event, which stamps it before the start
        /// time, so it is no longer listed.
        /// </summary>
        [Fact]
        public async Task StampedFamilyIsRecentUntilRemoved()
        {
            var document = _fixture.OpenProject();
            Family family;
            using (var transaction = new Transaction(document, "Load Family"))
            {
                transaction.Start();
                document.LoadFamily(FamilyFile("Window"), out family);
                transaction.Commit();
            }
            var converter = _fixture.Container.GetService<IConverter<Family, RecentContentEntity>>();
            Assert.Null(converter.Convert(family));

            family.WriteTimeStamp();
            var recent = converter.Convert(family);
            Assert.Equal("Window", recent.Name);
            Assert.InRange(recent.LastAccessTime, DateTime.Now.AddMinutes(-1), DateTime.Now);

            Assert.True(await _fixture.Container.GetService<IRecentContentService>().RemoveContent(recent));

            Assert.True(converter.Convert(family).LastAccessTime < Constants.StartTime);
        }
    }
}
