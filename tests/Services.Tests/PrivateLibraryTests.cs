using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// My library (我的构件, the private cloud) as its file system asks for it, against the server stand-in:
    /// the top level holds the root folder, uploads land in a folder, items are shared by a link.
    /// </summary>
    [Collection("Services")]
    public class PrivateLibraryTests
    {
        private readonly ServicesFixture _fixture;

        public PrivateLibraryTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        private async Task SignIn()
        {
            var result = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer", Password = "design123", VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(result.Ok(), result.Reason);
        }

        private async Task<IContent[]> List(EntityId parentId)
        {
            var result = await Get<IContentService>().ListAll(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new ListContentCriteriaEntity { ParentId = parentId, Page = 1, PageCapacity = 100 });
            Assert.True(result.Ok(), result.Reason);
            return result.Data.ToArray();
        }

        /// <summary>
        /// As GoujianwuFileSystem.GetRootDirectory: the first item listed with no parent is the root folder.
        /// </summary>
        [Fact]
        public async Task ListsMyLibraryAtItsRoot()
        {
            await SignIn();

            var root = (await List(null)).First();
            var names = (await List(root.Id)).Select(c => c.Name).ToArray();

            Assert.Contains("项目A构件", names);
            Assert.Contains("门牌.rfa", names);
        }

        [Fact]
        public async Task UploadsALocalFileIntoMyLibrary()
        {
            await SignIn();
            var root = (await List(null)).First();
            var path = Path.Combine(Path.GetTempPath(), "上传测试-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".rfa");
            File.WriteAllText(path, "a family file uploaded by the tests");

            Get<IUploadService>().NewUploads(root.Id, new[] { path });

            IContent uploaded = null;
            for (var i = 0; i < 100 && uploaded == null; i++)
            {
                await Task.Delay(100);
                uploaded = (await List(root.Id)).FirstOrDefault(c => c.Name == Path.GetFileName(path));
            }
            Assert.NotNull(uploaded);
        }

        /// <summary>
        /// Signing out and in again keeps the records of my uploads: the sign-in does not write the emptied
        /// list over my records file, from which the list is read back.
        /// </summary>
        [Fact]
        public async Task KeepsMyCompletedUploadListedWhenISignOutAndInAgain()
        {
            await SignIn();
            var root = (await List(null)).First();
            var path = Path.Combine(Path.GetTempPath(), "上传记录-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".rfa");
            File.WriteAllText(path, "a family file uploaded by the tests");
            var uploads = Get<IUploadService>();
            uploads.NewUploads(root.Id, new[] { path });
            for (var i = 0; i < 100 && !(await uploads.GetUploads()).Any(u => u.SourceFilePath == path && u.Status == UploadStatus.Completed); i++)
            {
                await Task.Delay(100);
            }
            Assert.Contains(await uploads.GetUploads(), u => u.SourceFilePath == path && u.Status == UploadStatus.Completed);

            var signedOut = await Get<IUserService>().SignOut();
            Assert.True(signedOut.Ok(), signedOut.Reason);
            await SignIn();

            Assert.Contains(await uploads.GetUploads(), u => u.SourceFilePath == path && u.Status == UploadStatus.Completed);
        }

        /// <summary>
        /// As a paste of cut items into the root folder (GoujianwuFileSystem.Move): the client names the root
        /// folder's id as the new parent.
        /// </summary>
        [Fact]
        public async Task MovesAnItemUpIntoTheRootFolder()
        {
            await SignIn();
            var root = (await List(null)).First();
            var folder = (await List(root.Id)).First(c => c.Name == "项目A构件");
            var door = (await List(folder.Id)).First(c => c.Name == "单扇平开木门.rfa");

            var moved = await Get<IContentService>().Alter(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId,
                new AlterEntityCollection<IContent>(new[] { door }, AlterableProperty.ParentId, root.Id));

            Assert.True(moved.Ok(), moved.Reason);
            Assert.Contains(await List(root.Id), c => c.Id == door.Id);
            Assert.DoesNotContain(await List(folder.Id), c => c.Id == door.Id);
        }

        [Fact]
        public async Task SharesAnItemByALink()
        {
            await SignIn();
            var root = (await List(null)).First();
            var item = (await List(root.Id)).First(c => c.Name == "门牌.rfa");

            var result = await Get<INetDiskContentService>().Share(new[] { item.Id });

            Assert.True(result.Ok(), result.Reason);
            Assert.StartsWith(_fixture.BaseUrl + "/share/", result.Data.SharingUrl);
            Assert.True(result.Data.ExpirationTime > DateTime.Now);
        }
    }
}
