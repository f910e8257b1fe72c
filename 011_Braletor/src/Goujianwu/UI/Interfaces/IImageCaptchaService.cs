/*
 * Asynchronous source of an image captcha, returned as a string.
 */
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Interfaces
{
    interface IImageCaptchaService
    {
        Task<string> GetImageCaptcha();
    }
}
