/*
 * Supplies the user-facing product name as a fixed string.
 */
namespace Braletor.Goujianwu.VisualLib.Terms
{
    public static class GjwTerms
    {
        public static string ProductName
        {
            get { return "构件坞"; }
        }
    }
}
