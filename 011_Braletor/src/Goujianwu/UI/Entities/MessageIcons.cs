/*
 * Supplies shared popup icons: two fixed 96×96 images built once from resources, and
 * loading-spinner data templates cached per size and colour. GetLoadingIconTemplate looks up a key
 * made of colour and size in a concurrent dictionary. It builds a template only when that pair has
 * not been seen, so repeated requests return the same DataTemplate instance.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    using System;
    using System.Collections.Concurrent;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Braletor.Goujianwu.Tools.Extensions;
    using Braletor.Goujianwu.UI.Controls;
    using Braletor.Goujianwu.UI.Properties;

    internal static class MessageIcons
    {
        public static ImageSource AttentionImage { get; } = Resources.attention.AsImageSource(96, 96);

        public static ImageSource InfoImage { get; } = Resources.done.AsImageSource(96, 96);

        private static ConcurrentDictionary<DataTemplateKey, DataTemplate> LoadingCache { get; } = new ConcurrentDictionary<DataTemplateKey, DataTemplate>();

        public static DataTemplate GetLoadingIconTemplate(Size size, Color color)
        {
            // Under concurrent first calls GetOrAdd may run the factory more than once, but only
            // one template is kept for the key.
            return LoadingCache.GetOrAdd(new DataTemplateKey(color, size), key => CreateLoadingTemplate(key.Size, key.Color));
        }

        private static DataTemplate CreateLoadingTemplate(Size size, Color color)
        {
            // The visual tree is a centred Loading control sized to the requested width and
            // height, switched to its loading state and drawn with a solid brush of the given
            // colour.
            var factory = new FrameworkElementFactory(typeof(Loading));
            factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            factory.SetValue(FrameworkElement.WidthProperty, size.Width);
            factory.SetValue(FrameworkElement.HeightProperty, size.Height);
            factory.SetValue(Loading.IsLoadingProperty, true);
            factory.SetValue(Control.ForegroundProperty, new SolidColorBrush(color));
            return new DataTemplate { VisualTree = factory };
        }

        /// <summary>
        /// Cache key that compares colour and size by value, so keys built from equal arguments
        /// reach the same cache entry.
        /// </summary>
        private class DataTemplateKey
        {
            public DataTemplateKey(Color color, Size size)
            {
                this.Color = color;
                this.Size = size;
            }

            public Color Color { get; }

            public Size Size { get; }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != this.GetType())
                {
                    return false;
                }
                return this.Equals((DataTemplateKey)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // unchecked lets the multiply wrap on overflow instead of throwing.
                    return (this.Size.GetHashCode() * 397) ^ this.Color.GetHashCode();
                }
            }

            private bool Equals(DataTemplateKey other)
            {
                return this.Size.Equals(other.Size) && Equals(this.Color, other.Color);
            }

            public static bool operator ==(DataTemplateKey left, DataTemplateKey right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(DataTemplateKey left, DataTemplateKey right)
            {
                return !Equals(left, right);
            }
        }
    }
}
