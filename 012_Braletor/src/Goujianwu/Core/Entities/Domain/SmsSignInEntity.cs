/*
 * Immutable pair of mobile number and SMS captcha for signing in by text message, set once in the
 * constructor.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class SmsSignInEntity
    {
        public SmsSignInEntity(string mobile, string smsCaptcha)
        {
            Mobile = mobile;
            SmsCaptcha = smsCaptcha;
        }

        public string Mobile { get; }

        public string SmsCaptcha { get; }
    }
}
