/*
 * Tests the public library's paged listing and the integrated search. The listing test resolves
 * the first public partition and the root category for Revit 2020, then asks for pages 1 and 2 of
 * three items each. The search test signs in first and collects whatever the engines commit into a
 * concurrent bag, then splits it by source.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The public library and the integrated search, through the services the container hands out, asked
    /// the way their view models ask (PublicContentModuleViewModel, IntegrateSearchViewModel), against the
    /// server stand-in.
    /// </summary>
    [Collection("Services")]
    public class PublicLibraryTests
    {
        private readonly ServicesFixture _fixture;

        public PublicLibraryTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        [Fact]
        public async Task ListsAPageOfTheRootCategoryAndThenTheNextPage()
        {
            // FirstOrDefault()?.Id yields null when the public space has no partition, and ListAll
            // is then called with a null partition.
            var partition = (await Get<IPartitionService>().ListAll(SpaceEntityMixin.PublicId)).Data.FirstOrDefault()?.Id;
            var root = await Get<ICategoryService>().GetCategory(Get<ICategoryService>().RootCategoryId, "2020", "Revit", true);
            Assert.True(root.Ok(), root.Reason);

            // Both requests come from this builder, so they differ only in the page number.
            ListContentCriteriaEntity Page(int page) => new ListContentCriteriaEntity
            {
                CategoryId = root.Data.Id, Page = page, PageCapacity = 3, Platform = "Revit", Sort = SortType.Publish,
                Version = "2020", TriggerRegion = "Shop_Gjw"
            };
            var first = await Get<IContentService>().ListAll(SpaceEntityMixin.PublicId, partition, Page(1));
            var second = await Get<IContentService>().ListAll(SpaceEntityMixin.PublicId, partition, Page(2));

            Assert.True(first.Ok(), first.Reason);
            Assert.True(second.Ok(), second.Reason);
            // With 8 in total and a capacity of 3, pages 1 and 2 hold 3 each, and the total is
            // reported the same on both pages.
            Assert.Equal(8, first.Data.TotalCount);
            Assert.Equal(8, second.Data.TotalCount);
            Assert.Equal(3, first.Data.Count());
            Assert.Equal(3, second.Data.Count());
            // No id may appear on both pages, so paging neither repeats nor overlaps items.
            Assert.Empty(first.Data.Select(c => c.Id).Intersect(second.Data.Select(c => c.Id)));
        }

        [Fact]
        public async Task SearchFindsMatchesInThePublicLibraryAndThePrivateCloud()
        {
            var signIn = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer", Password = "design123", VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(signIn.Ok(), signIn.Reason);
            // A ConcurrentBag is used because the callback can run on several engine threads at
            // once.
            var found = new ConcurrentBag<ISearchableContent>();

            // The engines commit on their own threads; the search task ends when every engine has ended.
            await Get<IContentSearchEngine>().Search(new ContentSearchOptions("门"), contents =>
            {
                // A null batch is treated as an empty one.
                foreach (var content in contents ?? new ISearchableContent[0]) found.Add(content);
            });

            // Results are told apart only by their Source string, "public" or "private".
            var publicNames = found.Where(c => c.Source == "public").Select(c => c.Name).ToArray();
            var privateNames = found.Where(c => c.Source == "private").Select(c => c.Name).ToArray();
            Assert.Contains("单扇平开木门", publicNames);
            Assert.Contains("双扇推拉玻璃门", publicNames);
            // A public name without "门" must not be returned, so the public engine filters by the
            // keyword rather than returning everything.
            Assert.DoesNotContain("会议桌", publicNames);
            // The private-cloud match requires the sign-in above.
            Assert.Contains("门牌.rfa", privateNames);
        }
    }
}
