using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// 共享构件's upload as its dialog starts it: files queued on the shared components space's upload service
    /// (UploadServiceManager's) into the category the dialog falls back to (其他), against the server stand-in.
    /// </summary>
    [Collection("Services")]
    public class SharedUploadTests
    {
        private readonly ServicesFixture _fixture;

        public SharedUploadTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        private static string NewFile(string name)
        {
            // Eight hex digits of a fresh GUID keep reruns from meeting files left by earlier
            // runs, e.g. "共享门-3f9a1c07.rfa". The name without ".rfa" is what the content listing
            // is expected to show.
            var path = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".rfa");
            // Putting the path in the text gives each file different contents.
            File.WriteAllText(path, "a family file shared by the tests: " + path);
            return path;
        }

        /// <summary>The uploads of the paths once none of them is queued or uploading (20 s at most).</summary>
        private static async Task<UploadEntity[]> Finished(IUploadService service, params string[] paths)
        {
            UploadEntity[] uploads = null;
            // 200 polls 100 ms apart make the 20 s limit. If the limit runs out, the last snapshot
            // is returned anyway, and the status asserts report what was still pending.
            for (var i = 0; i < 200; i++)
            {
                uploads = (await service.GetUploads()).Where(u => paths.Contains(u.SourceFilePath)).ToArray();
                // Requiring one entry per path matters because uploads may not be listed yet right
                // after NewUploads, and an empty set would otherwise pass the All check.
                if (uploads.Length == paths.Length && uploads.All(u => u.Status != UploadStatus.Queueing && u.Status != UploadStatus.Downloading))
                {
                    break;
                }
                await Task.Delay(100);
            }
            return uploads;
        }

        [Fact]
        public async Task SharesTwoUploadedFilesIntoTheCategoryAndFailsAVanishedOne()
        {
            // The signed-in user's id narrows the listing below to this user's uploads.
            var user = (await Get<IUserService>().SignInToEnterpriseSpace(new SignInEntity
            {
                UserName = "designer", Password = "design123", VirtualUserId = EntityId.InvalidEntityId
            })).Data;
            var categories = await Get<ICategoryService>().GetCategories(SpaceEntityMixin.SharedComponentsSpaceId, new ListCategoryCriteriaEntity());
            // The root is the category without a valid parent. Single throws if there is more than
            // one root or more than one child of that name.
            var other = categories.Data.Single(c => c.ParentId == null || !c.ParentId.IsValid).Children.Single(c => c.Name == "其他");
            var service = Get<IUploadServiceManager>().GetUploadService(SpaceEntityMixin.SharedComponentsSpaceId);
            var paths = new[] { NewFile("共享门"), NewFile("共享窗") };
            // The file is created and then deleted, so its unique path surely does not exist and
            // its upload has to fail.
            var vanished = NewFile("共享桌");
            File.Delete(vanished);

            service.NewUploads(EntityId.InvalidEntityId, other.Id, paths);
            // It is queued in a call of its own so its outcome is awaited apart from the two good
            // files.
            service.NewUploads(EntityId.InvalidEntityId, other.Id, new[] { vanished });

            Assert.All(await Finished(service, paths), u => Assert.Equal(UploadStatus.Completed, u.Status));
            Assert.Equal(UploadStatus.Failed, (await Finished(service, vanished)).Single().Status);
            var shared = await Get<IContentService>().ListAllResource(SpaceEntityMixin.SharedComponentsSpaceId, null,
                new ListContentCriteriaEntity { CategoryId = other.Id, UploadUserId = user.Id, Page = 1, PageCapacity = 30 });
            Assert.True(shared.Ok(), shared.Reason);
            // Both sides are sorted because the order of the listing is not part of what is
            // checked.
            Assert.Equal(paths.Select(Path.GetFileNameWithoutExtension).OrderBy(n => n),
                shared.Data.Select(c => c.Name).OrderBy(n => n));
        }
    }
}
