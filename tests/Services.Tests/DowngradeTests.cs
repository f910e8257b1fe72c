using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Revit.RevitFileSSViewer;
using Xunit;

namespace Services.Tests
{
    [Collection("Services")]
    public class DowngradeTests
    {
        private readonly ServicesFixture _fixture;

        public DowngradeTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        /// <summary>
        /// The downgrade window's steps: the family file's version read, the file uploaded, the job created and
        /// recorded; the monitor polls it until it reports it done, its result filed in the private cloud.
        /// </summary>
        [Fact]
        public async Task DowngradesAnUploadedFamilyFileAndReportsItDone()
        {
            var signIn = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer",
                Password = "design123",
                VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(signIn.Ok(), signIn.Reason);
            var file = Path.Combine(_fixture.DataFolder, "files", "door-sign-2021.rfa");

            // What RevitFileStorageService.ExtractVersionAsync reads (that service itself needs WPF).
            var version = (int) new RevitFileStorageReader(file).BasicFileInfo.Version;
            Assert.Equal(2021, version);
            var storeId = await Get<IStoreService>().UploadFile(file);
            Assert.NotNull(storeId);
            var downgrade = await Get<IDowngradeService>().Create(new EntityId(storeId), 2018, version, Path.GetFileName(file));
            Assert.NotNull(downgrade);
            downgrade.LocalFilePath = file;
            downgrade.SourceVersion = version;
            downgrade.TargetVersion = 2018;
            downgrade.UserId = signIn.Data.Id;

            var reported = new TaskCompletionSource<IDowngradeData>();
            var monitor = Get<IDowngradeMonitor>();
            EventHandler<IDowngradeData> onReported = (sender, data) => reported.TrySetResult(data);
            monitor.Reported += onReported;
            try
            {
                Assert.True(await monitor.Record(downgrade));
                Assert.Same(reported.Task, await Task.WhenAny(reported.Task, Task.Delay(TimeSpan.FromSeconds(30))));
            }
            finally
            {
                monitor.Reported -= onReported;
            }

            var done = reported.Task.Result;
            Assert.Equal(DowngradeStatus.Reported, done.Status);
            Assert.Equal(file, done.LocalFilePath);
            var top = await Get<IContentService>().ListAll(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new ListContentCriteriaEntity { CategoryId = new EntityId(null), ParentId = new EntityId(null), Page = 1, PageCapacity = 100 });
            // The top level holds the root folder of the private cloud.
            var root = await Get<IContentService>().ListAll(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new ListContentCriteriaEntity { CategoryId = new EntityId(null), ParentId = top.Data.First().Id, Page = 1, PageCapacity = 100 });
            Assert.True(root.Ok(), root.Reason);
            Assert.Contains(done.Name, root.Data.Select(c => c.Name));
        }
    }
}
