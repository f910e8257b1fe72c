using System.Net;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Feedback;
using Braletor.Goujianwu.Core.Interfaces;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Services.Tests
{
    [Collection("Services")]
    public class FeedbackTests
    {
        private readonly ServicesFixture _fixture;

        public FeedbackTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// A content's feedback as ContentFeedbackDialog sends it (title 构件有问题, type 2, the content's id): the answer
        /// is the "success" the dialog counts as accepted, and the server keeps the feedback with the content's id.
        /// </summary>
        [Fact]
        public async Task ContentFeedbackIsAnsweredSuccessAndKeptWithTheContentId()
        {
            var result = await _fixture.Container.GetService<IFeedbackService>().FeedbackContent(new ContentFeedbackEntity
            {
                Title = "构件有问题",
                Description = "族类型缺少尺寸",
                ShopComponentId = 1002,
                Type = 2
            });

            Assert.True(result.Ok(), result.Reason);
            Assert.Equal("success", result.Data.ToLower());
            using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                var records = JToken.Parse(client.DownloadString(_fixture.BaseUrl + "/feedback?kind=feedback"));
                var newest = (records["data"] ?? records)[0]["body"];
                Assert.Equal(1002L, (long)newest["shopComponentId"]);
                Assert.Equal("族类型缺少尺寸", (string)newest["description"]);
            }
        }
    }
}
