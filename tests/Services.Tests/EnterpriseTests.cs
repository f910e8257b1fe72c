/*
 * Tests the enterprise sign-in and what the enterprise space then offers: its space info, its
 * components and shared templates, and its template categories. Each test signs in through
 * SignInToEnterpriseSpace itself and asks services resolved from the fixture's one container,
 * which every test in the "Services" collection shares. AUserOfNoSpaceIsSignedOutAgain relies on
 * that sharing, because it reads the signed-in state from the same user service that refused the
 * sign-in.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Util;
using Braletor.Goujianwu.Tools.Basic;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The enterprise space of the server stand-in (Data/enterprise.json: the designer is a member, the reviewer
    /// is not), through the services the container hands out.
    /// </summary>
    [Collection("Services")]
    public class EnterpriseTests
    {
        private readonly ServicesFixture _fixture;

        public EnterpriseTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Each call resolves from the fixture's shared container, so the sign-in a test makes is
        /// seen by the services it asks next.
        /// </summary>
        private T Get<T>() => _fixture.Container.GetService<T>();

        /// <summary>
        /// Only the name and password vary; VirtualUserId is always EntityId.InvalidEntityId.
        /// </summary>
        private Task<ResultWrapper<UserEntity>> SignInToEnterpriseSpace(string name, string password) =>
            Get<IUserService>().SignInToEnterpriseSpace(new SignInEntity
            {
                UserName = name,
                Password = password,
                VirtualUserId = EntityId.InvalidEntityId
            });

        [Fact]
        public async Task SignsInToTheEnterpriseSpace()
        {
            var result = await SignInToEnterpriseSpace("designer", "design123");

            Assert.True(result.Ok(), result.Reason);
            Assert.Equal(AccountType.Enterprise, result.Data.AccountType);
            // The space is looked up by the signed-in user's id in its string form.
            var space = await Get<IEnterpriseSpaceService>().GetEnterpriseSpaceInfoByUserId(result.Data.Id.ToString());
            Assert.Equal("筑造设计院", space.Data.EnterpriseName);
        }

        [Fact]
        public async Task AUserOfNoSpaceIsSignedOutAgain()
        {
            var result = await SignInToEnterpriseSpace("reviewer", "review456");

            // A refusal is reported as a failed result carrying the key "enterprise.space.absent",
            // not as an exception.
            Assert.False(result.Ok());
            Assert.Equal("enterprise.space.absent", result.Reason);
            // After the refusal the user service reports nobody signed in, so a refused enterprise
            // sign-in leaves no session behind.
            Assert.False((await Get<IUserService>().IsUserLoggedIn()).Data);
        }

        [Fact]
        public async Task ListsTheEnterpriseComponentsAndTheSharedTemplatesOfItsUser()
        {
            var user = (await SignInToEnterpriseSpace("designer", "design123")).Data;
            var contents = Get<IContentService>();

            var components = await contents.ListAll(Constant.EnterpriseComponentsSpaceId, null,
                new ListContentCriteriaEntity { Page = 1, PageCapacity = 30 });
            // The templates are filtered by UploadUserId, the signed-in user's id, while the
            // components carry no user filter.
            var templates = await contents.ListAllResource(SpaceEntityMixin.SharedTemplatesSpaceId, null,
                new ListContentCriteriaEntity { Page = 1, PageCapacity = 30, UploadUserId = user.Id });

            Assert.True(components.Ok(), components.Reason);
            // Assert.Equal on sequences checks the order too, so the listing must come back in
            // exactly this order.
            Assert.Equal(new[] { "院标铝合金窗", "院标防火门" }, components.Data.Select(c => c.Name));
            Assert.True(templates.Ok(), templates.Reason);
            Assert.Equal(new[] { "院标结构样板", "院标建筑样板" }, templates.Data.Select(t => t.Name));
        }

        /// <summary>
        /// The templates' categories as the 企业样板 page asks for them: the root carries its children, so the
        /// page's tree shows more than its root.
        /// </summary>
        [Fact]
        public async Task TheTemplateCategoriesHangUnderTheirRoot()
        {
            Assert.True((await SignInToEnterpriseSpace("designer", "design123")).Ok());

            var categories = await Get<ICategoryService>().GetCategories(Constant.EnterpriseSpaceId,
                new ListCategoryCriteriaEntity { CategoryId = Constant.RootCategoryId });

            Assert.True(categories.Ok(), categories.Reason);
            // The root is the one category whose ParentId is null or invalid; Single fails if
            // there are none or several.
            var root = categories.Data.Single(category => category.ParentId == null || !category.ParentId.IsValid);
            // With Children null the comparison is against null and fails as an assertion rather
            // than throwing.
            Assert.Equal(new[] { "建筑样板", "结构样板", "其他" }, root.Children?.Select(category => category.Name));
        }
    }
}
