/*
 * Declares attached properties for per-element icon settings: images for the normal, active and
 * disabled states, plus width, height, stretch and a show flag. None has a change callback, so
 * setting them only stores values for whatever reads them. The width and height getters fall back
 * to the normal icon's own size when no value has been given, which ties them to IconNormal.
 */
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.AttachedServices
{
	internal class IconService
	{
		/// <summary>
		/// No metadata is given for the three image properties, so each starts null.
		/// </summary>
		internal static readonly DependencyProperty IconNormalProperty =
			DependencyProperty.RegisterAttached("IconNormal", typeof(ImageSource), typeof(IconService));

		internal static readonly DependencyProperty IconActiveProperty =
			DependencyProperty.RegisterAttached("IconActive", typeof(ImageSource), typeof(IconService));

		internal static readonly DependencyProperty IconDisabledProperty =
			DependencyProperty.RegisterAttached("IconDisabled", typeof(ImageSource), typeof(IconService));

		/// <summary>
		/// Without metadata the default is 0.0. GetIconHeight and GetIconWidth treat this unset
		/// state specially.
		/// </summary>
		internal static readonly DependencyProperty IconHeightProperty =
			DependencyProperty.RegisterAttached("IconHeight", typeof(double), typeof(IconService));

		/// <summary>
		/// The default is Stretch.None, the enum's zero value, since no metadata is given.
		/// </summary>
		internal static readonly DependencyProperty IconStretchProperty =
			DependencyProperty.RegisterAttached("IconStretch", typeof(Stretch), typeof(IconService));

		internal static readonly DependencyProperty IconWidthProperty =
			DependencyProperty.RegisterAttached("IconWidth", typeof(double), typeof(IconService));

		/// <summary>
		/// Icons stay hidden unless ShowIcon is set true.
		/// </summary>
		internal static readonly DependencyProperty ShowIconProperty =
			DependencyProperty.RegisterAttached("ShowIcon", typeof(bool), typeof(IconService), new PropertyMetadata(false));

		#region Accessors

		/// <summary>
		/// 获得在禁用状态时选用的图标
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static ImageSource GetIconDisabled(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(IconDisabledProperty);
		}

		/// <summary>
		/// 设置在禁用状态时选用的图标
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="icon"></param>
		internal static void SetIconDisabled(DependencyObject obj, ImageSource icon)
		{
			obj.SetValue(IconDisabledProperty, icon);
		}

		/// <summary>
		/// 获得正常状态时选用的图标
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static ImageSource GetIconNormal(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(IconNormalProperty);
		}

		/// <summary>
		/// 设置正常状态时选用的图标
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="icon"></param>
		internal static void SetIconNormal(DependencyObject obj, ImageSource icon)
		{
			obj.SetValue(IconNormalProperty, icon);
		}

		/// <summary>
		/// 获得在高亮状态时选用的图标
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static ImageSource GetIconActive(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(IconActiveProperty);
		}

		/// <summary>
		/// 设置在高亮状态时选用的图标
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="icon"></param>
		internal static void SetIconActive(DependencyObject obj, ImageSource icon)
		{
			obj.SetValue(IconActiveProperty, icon);
		}

		/// <summary>
		/// 获得图标的宽度属性值
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static double GetIconWidth(DependencyObject obj)
		{
			// The fallback needs IconNormal. The active and disabled icons are not consulted, even
			// when only they are set.
			ImageSource icon = GetIconNormal(obj);
			// BaseValueSource.Default means no source other than the default supplies IconWidth,
			// so the image's own width is used. For example, a 32 by 24 icon with no IconWidth
			// gives 32, IconWidth set to 16 gives 16, and an explicit 0 also wins over the image.
			if (icon != null && DependencyPropertyHelper.GetValueSource(obj, IconWidthProperty).BaseValueSource == BaseValueSource.Default)
				return icon.Width;
			// With no normal icon, or once any value is set, the stored value is returned. When
			// unset and without an icon, this is 0.
			return (double)obj.GetValue(IconWidthProperty);
		}

		/// <summary>
		/// 设置图标的宽度属性值
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="width"></param>
		internal static void SetIconWidth(DependencyObject obj, double width)
		{
			obj.SetValue(IconWidthProperty, width);
		}

		/// <summary>
		/// 获得图标的高度属性值
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static double GetIconHeight(DependencyObject obj)
		{
			// Follows the same rule as GetIconWidth but uses the image height, so a 32 by 24 icon
			// with no IconHeight gives 24.
			ImageSource icon = GetIconNormal(obj);
			if (icon != null && DependencyPropertyHelper.GetValueSource(obj, IconHeightProperty).BaseValueSource == BaseValueSource.Default)
				return icon.Height;
			// Bindings read IconHeight through the property system, not through this method, so
			// when it is unset they see 0 rather than the icon's height.
			return (double)obj.GetValue(IconHeightProperty);
		}

		/// <summary>
		/// 设置图标的高度属性值
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="height"></param>
		internal static void SetIconHeight(DependencyObject obj, double height)
		{
			obj.SetValue(IconHeightProperty, height);
		}

		/// <summary>
		/// 获得图标缩放属性值
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static Stretch GetIconStretch(DependencyObject obj)
		{
			return (Stretch)obj.GetValue(IconStretchProperty);
		}

		/// <summary>
		/// 设置图标缩放属性值
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="height"></param>
		internal static void SetIconStretch(DependencyObject obj, Stretch height)
		{
			obj.SetValue(IconStretchProperty, height);
		}

		/// <summary>
		/// 获得是否显示图标
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		internal static bool GetShowIcon(DependencyObject obj)
		{
			return (bool)obj.GetValue(ShowIconProperty);
		}

		/// <summary>
		/// 设置是否显示图标
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="icon"></param>
		internal static void SetShowIcon(DependencyObject obj, bool icon)
		{
			obj.SetValue(ShowIconProperty, icon);
		}

		#endregion
	}
}
