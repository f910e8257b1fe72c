/*
 * Produces images for a parameter at a requested size with an optional name, in synchronous and
 * task-based forms, plus a uri variant and a HasThumbnail check.
 */
using System.Threading.Tasks;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Interfaces
{
	internal interface IImageSourceProvider<in TParameter>
	{
		#region Methods

		ImageSource ProvideImageSource(TParameter parameter, System.Windows.Size size, string name = null);

		bool HasThumbnail(TParameter parameter, System.Windows.Size size, string name = null);

		Task<ImageSource> ProvideImageSourceAsync(TParameter parameter, System.Windows.Size size, string name = null);

		Task<string> ProvideImageUriAsync(TParameter parameter, System.Windows.Size size, string name = null);

		#endregion
	}
}
