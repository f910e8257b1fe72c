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
    /// The favourites page (我的收藏) as CollectedViewModel asks for it: its listing and categories in the
    /// collected space, and removing a favourite, against the server stand-in.
    /// </summary>
    [Collection("Services")]
    public class FavoritesTests
    {
        private readonly ServicesFixture _fixture;

        public FavoritesTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        private T Get<T>() => _fixture.Container.GetService<T>();

        [Fact]
        public async Task ListsTheFavouritesWithTheirCategoriesThenRemovesOne()
        {
            var signIn = await Get<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer", Password = "design123", VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(signIn.Ok(), signIn.Reason);
            var contents = Get<IContentService>();

            // Lists page 1 (30 items) with TriggerRegion "Desktop_Favourite". It is called before
            // and after the removal, so the second call reads the server's state after it.
            async Task<IContent[]> Favourites()
            {
                var listed = await contents.ListAll(SpaceEntityMixin.CollectedId, PartitionEntityMixin.DefaultPartitionId,
                    new ListContentCriteriaEntity { Page = 1, PageCapacity = 30, TriggerRegion = "Desktop_Favourite" });
                Assert.True(listed.Ok(), listed.Reason);
                return listed.Data.ToArray();
            }

            // Assert.Single with a predicate fails unless exactly one favourite bears this name,
            // and it returns that one.
            var valve = Assert.Single(await Favourites(), c => c.Name == "矩形风管防火阀");
            // A favourite is a public component: it is placed and downloaded from the public space.
            Assert.Equal(SpaceEntityMixin.PublicId, valve.SpaceId);

            // An empty criteria entity asks for the whole collected tree, whose root's children
            // are the top categories.
            var tree = await Get<ICategoryService>().GetCategory(SpaceEntityMixin.CollectedId, new ListCategoryCriteriaEntity());
            Assert.True(tree.Ok(), tree.Reason);
            var mep = tree.Data.Children.Single(c => c.Name == "机电");
            // TotalCount is read per category, here on a second-level node, while a top-level
            // sibling is expected to count 0.
            Assert.Equal(1, mep.Children.Single(c => c.Name == "风管附件").TotalCount);
            Assert.Equal(0, tree.Data.Children.Single(c => c.Name == "门").TotalCount);

            // The ids are passed in their string form.
            var removed = await contents.BatchRemoveContentFromCollectedZone(new[] { valve.Id.ToString() });
            Assert.True(removed.Ok(), removed.Reason);
            Assert.DoesNotContain(await Favourites(), c => c.Id == valve.Id);
        }
    }
}
