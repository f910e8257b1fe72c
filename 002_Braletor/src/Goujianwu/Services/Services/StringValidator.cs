/*
 * Checks a string against a pattern chosen by StringType: mobile numbers use one regex, codes and
 * plain numbers share a digits-only regex, and any other type fails.
 */
using System.Text.RegularExpressions;
using Braletor.Goujianwu.Core.Interfaces;
using StringType = Braletor.Goujianwu.Core.Interfaces.StringType;

namespace Braletor.Goujianwu.Services.Services
{
    public class StringValidator : IStringValidator
    {
        public bool Validate(StringType type, string value)
        {
            switch (type)
            {
                case StringType.Mobile:
                    return ValidateMobile(value);
                case StringType.Code:
                case StringType.Number:
                    return ValidateNumbers(value);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Eleven digits, starting with 1 and with a second digit from 3 to 9; for example
        /// 13812345678 passes and 12812345678 fails.
        /// </summary>
        private Regex MobileRegex { get; } = new Regex("^1[3456789]\\d{9}$");

        /// <summary>
        /// One or more ASCII digits only; an empty string fails.
        /// </summary>
        private Regex NumbersRegex { get; } = new Regex("^[0-9]+$");

        /// <summary>
        /// Regex.IsMatch throws ArgumentNullException for a null value.
        /// </summary>
        private bool ValidateMobile(string value)
        {
            return MobileRegex.IsMatch(value);
        }

        private bool ValidateNumbers(string value)
        {
            return NumbersRegex.IsMatch(value);
        }
    }
}
