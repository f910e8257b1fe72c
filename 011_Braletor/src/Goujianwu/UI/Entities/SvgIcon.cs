using System;
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// A vector icon (a path geometry from an icon dictionary) that can be drawn as an image of any size
    /// and colour.
    /// </summary>
    public class SvgIcon
    {
        public SvgIcon(Geometry geometry)
        {
            Geometry = geometry;
        }

        public Geometry Geometry { get; }

        /// <summary>
        /// The geometry filled with the brush, scaled uniformly to fit the size and centred in it.
        /// </summary>
        public ImageSource AsImageSource(Size size, Brush brush)
        {
            var bounds = Geometry.Bounds;
            var scale = Math.Min(size.Width / bounds.Width, size.Height / bounds.Height);
            var transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(-bounds.X, -bounds.Y));
            transform.Children.Add(new ScaleTransform(scale, scale));
            transform.Children.Add(new TranslateTransform((size.Width - bounds.Width * scale) / 2, (size.Height - bounds.Height * scale) / 2));
            var shape = new GeometryGroup { Transform = transform };
            shape.Children.Add(Geometry);

            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(size))));
            drawing.Children.Add(new GeometryDrawing(brush, null, shape));
            var image = new DrawingImage(drawing);
            image.Freeze();
            return image;
        }
    }
}
