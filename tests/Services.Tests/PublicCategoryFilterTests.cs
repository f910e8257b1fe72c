using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// A category picked in the public library's tree filters the list: the tree and the listing asked
    /// the way PublicContentModuleViewModel asks (GetCategoryTree, then RefreshFamilyCollection with the
    /// selected node's id), against the server stand-in.
    /// </summary>
    [Collection("Services")]
    public class PublicCategoryFilterTests
    {
        private readonly ServicesFixture _fixture;

        public PublicCategoryFilterTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        [Fact]
        public async Task ASelectedCategoryListsOnlyTheComponentsUnderIt()
        {
            var partition = (await Get<IPartitionService>().ListAll(SpaceEntityMixin.PublicId)).Data.FirstOrDefault()?.Id;
            var root = await Get<ICategoryService>().GetCategory(Get<ICategoryService>().RootCategoryId, "2020", "Revit", true);
            Assert.True(root.Ok(), root.Reason);
            var windows = root.Data.Children.Single(c => c.Name == "窗");

            var list = await Get<IContentService>().ListAll(SpaceEntityMixin.PublicId, partition, new ListContentCriteriaEntity
            {
                CategoryId = windows.Id, Page = 1, PageCapacity = 30, Platform = "Revit", Sort = SortType.Publish,
                Version = "2020", TriggerRegion = "Shop_Gjw"
            });

            Assert.True(list.Ok(), list.Reason);
            Assert.Equal(2, list.Data.TotalCount);
            Assert.Equal(new[] { "固定百叶窗", "铝合金平开窗" }, list.Data.Select(c => c.Name).OrderBy(n => n).ToArray());
        }
    }
}
