/*
 * Holds a mobile number and password as plain settable strings.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    public class UserCredential
    {
        public string Mobile { get; set; }

        public string Password { get; set; }
    }
}
