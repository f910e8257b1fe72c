using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Feedback;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// Sign-in, the category tree, downloads and collecting, through the services the container hands out,
    /// against the server stand-in.
    /// </summary>
    [Collection("Services")]
    public class ServiceJobTests
    {
        private readonly ServicesFixture _fixture;

        public ServiceJobTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        /// <summary>
        /// The shared sign-in fails the test at once if it is refused, so later steps never run as
        /// an anonymous user.
        /// </summary>
        private async Task<UserEntity> SignIn()
        {
            var result = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer",
                Password = "design123",
                VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(result.Ok(), result.Reason);
            return result.Data;
        }

        [Fact]
        public async Task SignsInWithNameAndPassword()
        {
            var user = await SignIn();

            Assert.Equal("王设计", user.Name);
            Assert.Equal(UserType.Group, user.UserType);
            var current = await Get<IUserService>().GetUser();
            Assert.Equal(user.Id, current.Data.Id);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedWithTheServerCode()
        {
            var result = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer",
                Password = "not-the-password",
                VirtualUserId = EntityId.InvalidEntityId
            });

            Assert.False(result.Ok());
            // A wrong password gives the server's code, not a message of its own.
            Assert.Equal("illegal.argument", result.Reason);
        }

        [Fact]
        public async Task ListsTheCategoryTree()
        {
            var categories = Get<ICategoryService>();

            // The platform is lower case here and "Revit" elsewhere; both give the tree.
            var result = await categories.GetCategory(categories.RootCategoryId, "2020", "revit", true);

            Assert.True(result.Ok(), result.Reason);
            var doors = result.Data.Children.Single(c => c.Name == "门");
            Assert.Equal(new[] { "平开门", "推拉门" }, doors.Children.Select(c => c.Name).ToArray());
        }

        [Fact]
        public async Task DownloadsTheFileBehindTheDownloadUrl()
        {
            using (var stream = new MemoryStream())
            {
                // The file is written into the caller's stream rather than returned.
                var result = await Get<IContentService>().FetchData(SpaceEntityMixin.PublicId, PartitionEntityMixin.DefaultPartitionId,
                    new EntityId(1001L), stream, null, "revit", "2020");

                Assert.True(result.Ok(), result.Reason);
                // The files are named after the id and version they serve, as in 1001-2020.rfa.
                var expected = File.ReadAllBytes(Path.Combine(_fixture.DataFolder, "files", "1001-2020.rfa"));
                Assert.Equal(expected, stream.ToArray());
            }
        }

        [Fact]
        public async Task FetchedStreamReadsFromTheStartOfTheFile()
        {
            // 1002 has one file only (2019), which the overload without a version fetches.
            var result = await Get<IContentService>().FetchData(SpaceEntityMixin.PublicId, PartitionEntityMixin.DefaultPartitionId,
                new EntityId(1002L), null, "revit");

            Assert.True(result.Ok(), result.Reason);
            // The returned stream belongs to the caller, who must dispose of it.
            using (var stream = result.Data)
            using (var read = new MemoryStream())
            {
                stream.CopyTo(read);
                Assert.Equal(File.ReadAllBytes(Path.Combine(_fixture.DataFolder, "files", "1002-2019.rfa")), read.ToArray());
            }
        }

        [Fact]
        public async Task DownloadsThreeFilesInARow()
        {
            // A host takes two connections at once: a download that keeps its response holds one, and the
            // third then waits out its request timeout (100 s); 30 s fails it sooner.
            var downloads = Task.Run(async () =>
            {
                // Three different ids and versions, fetched one after another on the same host.
                foreach (var file in new[] { Tuple.Create(1001L, "2020"), Tuple.Create(1002L, "2019"), Tuple.Create(1003L, "2018") })
                {
                    using (var stream = new MemoryStream())
                    {
                        var result = await Get<IContentService>().FetchData(SpaceEntityMixin.PublicId, PartitionEntityMixin.DefaultPartitionId,
                            new EntityId(file.Item1), stream, null, "revit", file.Item2);

                        Assert.True(result.Ok(), result.Reason);
                        Assert.Equal(File.ReadAllBytes(Path.Combine(_fixture.DataFolder, "files", file.Item1 + "-" + file.Item2 + ".rfa")), stream.ToArray());
                    }
                }
            });

            if (await Task.WhenAny(downloads, Task.Delay(TimeSpan.FromSeconds(30))) != downloads)
            {
                // The kept connections are dropped, so the tests after this one don't wait on the host too.
                ServicePointManager.FindServicePoint(new Uri(_fixture.BaseUrl)).CloseConnectionGroup(null);
                Assert.Fail("three downloads did not end within 30 s");
            }
            // Awaited so that an assertion failing inside the downloads fails the test.
            await downloads;
        }

        [Fact]
        public async Task CollectsAndUncollectsAComponent()
        {
            await SignIn();
            var contents = Get<IContentService>();

            // Analysis with a source id copies the public component 1005 into the private space,
            // and the copy's name has .rfa added.
            var collected = await contents.Create(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new ContentCreationData(ContentCreationAction.Analysis) { SourceContentId = new EntityId(1005L) });
            Assert.True(collected.Ok(), collected.Reason);
            Assert.Equal("固定百叶窗.rfa", collected.Data.Name);

            var listed = await ListPrivateRoot(contents);
            Assert.Contains(listed, c => c.Id == collected.Data.Id);

            // Removing it from the private space undoes the collect.
            var removed = await contents.Delete(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId, new[] { collected.Data.Id });
            Assert.True(removed.Ok(), removed.Reason);
            listed = await ListPrivateRoot(contents);
            Assert.DoesNotContain(listed, c => c.Id == collected.Data.Id);
        }

        private static async Task<Braletor.Goujianwu.Core.Interfaces.Model.IContent[]> ListPrivateRoot(IContentService contents)
        {
            // The top level holds the root folder, in which items made with no parent are.
            var top = await contents.ListAll(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new ListContentCriteriaEntity { CategoryId = new EntityId(null), ParentId = new EntityId(null), Page = 1, PageCapacity = 100 });
            // The first top-level item is taken as the root folder; an empty top level would make
            // First throw.
            var result = await contents.ListAll(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new ListContentCriteriaEntity { CategoryId = new EntityId(null), ParentId = top.Data.First().Id, Page = 1, PageCapacity = 100 });
            Assert.True(result.Ok(), result.Reason);
            return result.Data.ToArray();
        }
    }
}
