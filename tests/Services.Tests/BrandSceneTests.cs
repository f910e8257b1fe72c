/*
 * Each test lists a library first, then uses one entry from that list to ask for its components,
 * so the second request depends on identifiers the first one returned. Brand results come back as
 * plain arrays and paged lists. Scene results are wrapped with Ok() and Reason, so a failed call
 * puts the server's reason in the assertion message.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Brand;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The brand and scene libraries, through the services the container hands out, asked the way their
    /// view models ask (BrandsViewModel, BrandContentViewModel, ScenePoolViewModel, SceneContentModuleViewModel),
    /// against the server stand-in.
    /// </summary>
    [Collection("Services")]
    public class BrandSceneTests
    {
        private readonly ServicesFixture _fixture;

        public BrandSceneTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Resolves each service from the fixture's container at the point of use.
        /// </summary>
        private T Get<T>() => _fixture.Container.GetService<T>();

        [Fact]
        public async Task ListsTheBrandsAndOneBrandsComponents()
        {
            var brands = await Get<IBrandService>().GetBrands();

            // The brand's Count is its component total, and it matches the TotalCount of that
            // brand's first page below.
            var brand = brands.Single(b => b.Name == "明净");
            Assert.Equal(2, brand.Count);
            Assert.Equal(5, brands.Length);

            var contents = await Get<IBrandService>().GetContentByBrand(brand.Code,
                new ListBrandContentsCriteriaEntity(brand.Code) { Page = 1, PageCapacity = 30 });

            Assert.Equal(2, contents.TotalCount);
            // The names are sorted ordinally because the page's own order is not asserted; only
            // the set of names is.
            Assert.Equal(new[] { "双扇推拉玻璃门", "铝合金平开窗" }, contents.Select(c => c.Name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public async Task ListsTheScenesAndOneScenesComponents()
        {
            var scenes = await Get<ISceneService>().GetScenes();
            Assert.True(scenes.Ok(), scenes.Reason);
            Assert.Equal(new[] { "住宅入户", "办公空间", "空调机房" }, scenes.Data.Select(s => s.Name).ToArray());

            // Takes the first partition of the scenic space, or null when there is none, and
            // passes it on as the partition filter.
            var partition = (await Get<IPartitionService>().ListAll(SpaceEntityMixin.ScenicId)).Data.FirstOrDefault()?.Id;
            var contents = await Get<IContentService>().ListAll(SpaceEntityMixin.ScenicId, partition, new ListContentCriteriaEntity
            {
                Page = 1, PageCapacity = 30, Platform = "Revit", SceneId = scenes.Data[0].Id,
                Sort = SortType.ByDownloadCountDescending, Version = "2020", TriggerRegion = "Scenes"
            });

            Assert.True(contents.Ok(), contents.Reason);
            Assert.Equal(3, contents.Data.TotalCount);
            Assert.Equal(new[] { "单扇平开木门", "双扇平开钢门", "双扇推拉玻璃门" }, contents.Data.Select(c => c.Name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray());
        }
    }
}
