using System;
using System.Collections.Generic;
using System.IO;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Exceptions;
using Braletor.Goujianwu.Tools.Rest;
using Xunit;

namespace Services.Tests
{
    [Collection("Services")]
    public class ResponseAndMixTests
    {
        private readonly ServicesFixture _fixture;

        public ResponseAndMixTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// This is the shape every server response has: code, data, message and nonce.
        /// </summary>
        private static string Envelope(string code, string data = "null") =>
            "{\"code\":\"" + code + "\",\"data\":" + data + ",\"message\":\"from the server\",\"nonce\":\"n\"}";

        [Theory]
        [InlineData("authentication.failed", typeof(AuthenticationFailedException))]
        [InlineData("some.new.code", typeof(UnknownException))]
        public void TurnsErrorCodesIntoServiceExceptions(string code, Type expected)
        {
            var handler = _fixture.Container.GetService<IResponseHandler>();

            var exception = Assert.Throws(expected, () => handler.HandleResponse<string>(null, new Dictionary<string, object>(), Envelope(code)));

            var serviceException = Assert.IsAssignableFrom<GoujianwuServiceException>(exception);
            Assert.Equal(code, serviceException.Code);
            Assert.Equal("from the server", serviceException.Message);
        }

        [Fact]
        public void SuccessGivesTheData()
        {
            var handler = _fixture.Container.GetService<IResponseHandler>();

            Assert.Equal("tk_1", handler.HandleResponse<string>(null, new Dictionary<string, object>(), Envelope("success", "\"tk_1\"")));
        }

        [Fact]
        public void MixThenUnMixGivesTheOriginalBytes()
        {
            var mixer = _fixture.Container.GetService<IContentFileMixService>();
            var folder = Path.Combine(Path.GetTempPath(), "Services.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var mixed = Path.Combine(folder, "door.rfa");
            var unmixed = Path.Combine(folder, "out", "door.rfa");
            var original = new byte[5000];
            // A fixed seed gives the same bytes on every run.
            new Random(7).NextBytes(original);
            File.WriteAllBytes(mixed, original);

            Assert.True(mixer.Mix(mixed));
            var afterMix = File.ReadAllBytes(mixed);
            // Mixing changes the length and inverts the first byte.
            Assert.NotEqual(original.Length, afterMix.Length);
            Assert.Equal((byte)~original[0], afterMix[0]);
            // A second Mix leaves a marked file as it is.
            Assert.True(mixer.Mix(mixed));
            Assert.Equal(afterMix, File.ReadAllBytes(mixed));

            // The out folder is never created by the test, so UnMix creates it.
            Assert.True(mixer.UnMix(mixed, unmixed));
            Assert.Equal(original, File.ReadAllBytes(unmixed));

            // The folder is deleted only when every assertion has passed.
            Directory.Delete(folder, true);
        }
    }
}
