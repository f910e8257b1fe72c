// Stand-in for MahApps.Metro (MahApps.Metro.Specialized.Controls): selects a range of a PasswordBox's text.
using System.Reflection;
using System.Windows.Controls;

namespace MahApps.Metro.Specialized.Controls
{
    public static class PasswordBoxExtensions
    {
        private static readonly MethodInfo SelectMethod =
            typeof(PasswordBox).GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(int) }, null);

        /// <summary>Selects length characters from start (length 0 puts the caret at start).</summary>
        public static void Select(this PasswordBox passwordBox, int start, int length)
        {
            SelectMethod?.Invoke(passwordBox, new object[] { start, length });
        }
    }
}
