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

        private string FamilyFile => Path.Combine(_fixture.DataFolder, "files", "door-sign-2021.rfa");

        private async Task<EntityId> SignIn()
        {
            var signIn = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer",
                Password = "design123",
                VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(signIn.Ok(), signIn.Reason);
            return signIn.Data.Id;
        }

        /// <summary>
        /// The downgrade window's steps up to its record: the family file's version read, the file uploaded,
        /// the job created (to 2018).
        /// </summary>
        private async Task<IDowngradeData> NewJob(EntityId userId)
        {
            var file = FamilyFile;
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
            downgrade.UserId = userId;
            return downgrade;
        }

        /// <summary>
        /// The downgrade window's steps: the job created and recorded; the monitor polls it until it reports
        /// it done, its result filed in the private cloud.
        /// </summary>
        [Fact]
        public async Task DowngradesAnUploadedFamilyFileAndReportsItDone()
        {
            var downgrade = await NewJob(await SignIn());
            var file = FamilyFile;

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

        /// <summary>
        /// A second job recorded while the first one runs is refused; the first keeps the monitor locked until
        /// it is reported (its first look-up is 2 s away, by the stand-in's polling config).
        /// </summary>
        [Fact]
        public async Task ARefusedSecondJobLeavesTheRunningJobsLock()
        {
            var userId = await SignIn();
            var first = await NewJob(userId);
            var second = await NewJob(userId);
            var unlocked = new TaskCompletionSource<IDowngradeData>();
            var monitor = Get<IDowngradeMonitor>();
            EventHandler<IDowngradeData> onUnlocked = (sender, data) => unlocked.TrySetResult(data);
            monitor.UnLocked += onUnlocked;
            try
            {
                Assert.True(await monitor.Record(first));
                Assert.False(await monitor.Record(second));
                Assert.True(monitor.IsLocked, "the running job lost its lock");
                // The first job ends and unlocks the monitor for the tests after this one.
                Assert.Same(unlocked.Task, await Task.WhenAny(unlocked.Task, Task.Delay(TimeSpan.FromSeconds(30))));
                Assert.Equal(DowngradeStatus.Reported, unlocked.Task.Result.Status);
            }
            finally
            {
                monitor.UnLocked -= onUnlocked;
            }
        }
    }
}
