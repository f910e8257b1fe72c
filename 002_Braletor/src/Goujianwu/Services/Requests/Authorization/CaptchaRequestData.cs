using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Authorization
{
    /// <summary>
    /// A new image captcha for this machine; the data is the picture, base64-encoded. Derives from
    /// BaseRequestData, since captchas are asked for before any sign-in; the machine code header
    /// ties the captcha to this client.
    /// </summary>
    [RequestData("/captcha/image", "GET")]
    internal class ImageCaptchaRequestData : BaseRequestData
    {
    }

    /// <summary>
    /// Checks the text typed for the last image captcha of this machine; the data is true when it
    /// matches.
    /// </summary>
    [RequestData("/captcha/image/validation", "GET")]
    internal class ImageCaptchaValidationRequestData : BaseRequestData
    {
        [RequestDataProperty(Alias = "captcha")]
        public string ImageCaptcha { get; set; }
    }

    /// <summary>
    /// Sends an SMS captcha to the mobile number, given the answer to the image captcha; the data is
    /// the number of seconds before another SMS may be sent.
    /// </summary>
    [RequestData("/captcha/sms", "POST")]
    internal class SmsCaptchaRequestData : BaseRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body, Alias = "mobile")]
        public string Mobile { get; set; }

        [RequestDataProperty(RequestDataType = RequestDataType.Body, Alias = "captcha")]
        public string ImageCaptcha { get; set; }
    }
}
