using System.Net;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// SMS sign-in through UserService against the server stand-in, which writes the picture answer and the
    /// SMS code into its records instead of showing or sending them.
    /// </summary>
    [Collection("Services")]
    public class SmsSignInTests
    {
        private readonly ServicesFixture _fixture;

        public SmsSignInTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>What the stand-in recorded of this kind, newest first.</summary>
        private string Recorded(string kind, string field)
        {
            using (var client = new WebClient())
            {
                return (string)JObject.Parse(client.DownloadString(_fixture.BaseUrl + "/feedback?kind=" + kind))["data"][0]["body"][field];
            }
        }

        [Fact]
        public async Task SignsInWithTheCodeSentToTheMobile()
        {
            var users = _fixture.Container.GetService<IUserService>();
            // As the program starts: the machine's (virtual) user is settled before anyone signs in.
            await users.GetUser();

            var picture = await users.GetImageCaptcha();
            Assert.True(picture.Ok(), picture.Reason);
            var answer = Recorded("captcha", "answer");
            Assert.True((await users.ValidateImageCaptcha(answer)).Data, answer);

            var sent = await users.SendSmsCaptcha("13800000001", answer);
            Assert.True(sent.Ok(), sent.Reason);
            Assert.True((await users.GetSmsCaptchaCoolingTime()).Data.TotalSeconds > 0);

            var code = Recorded("sms", "code");
            var result = await users.SignIn(new SmsSignInEntity("13800000001", code));

            Assert.True(result.Ok(), code + ": " + result.Reason + " " + result.Data?.Name + " " + result.Data?.UserType);
            Assert.Equal("王设计", result.Data.Name);
        }
    }
}
