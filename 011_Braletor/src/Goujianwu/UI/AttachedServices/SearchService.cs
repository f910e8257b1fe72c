/*
 * Attached string property named Keyword. It has no default or change callback, so it only stores
 * a value on any element, and reading it where it was never set returns null.
 */
using System.Windows;

namespace Braletor.Goujianwu.UI.AttachedServices
{
    public class SearchService
    {
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.RegisterAttached("Keyword", typeof(string), typeof(SearchService));

        public static string GetKeyword(DependencyObject obj) => (string)obj.GetValue(KeywordProperty);

        public static void SetKeyword(DependencyObject obj, string keyword) => obj.SetValue(KeywordProperty, keyword);
    }
}
