/*
 * Gives thumbnails for searchable content by checking its runtime type and handing the call to a
 * more specific provider from Container. Each of the three methods checks IContent, then
 * ProjectContentEntity, then FavoriteContentEntity. The first match wins, so an object
 * implementing more than one of these goes to the earliest. A null or unmatched parameter yields
 * null. None of the methods catch exceptions, so failures inside a delegate reach the caller.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;


namespace Braletor.Goujianwu.UI.Services.Providers
{
	internal class SearchContentThumbnailProvider : LogObject, IImageSourceProvider<ISearchableContent>
	{
		private IImageSourceProvider<IContent> _contentImageProvider;

		private IImageSourceProvider<FavoriteContentEntity> _favoriteContentImageProvider;

		private IImageSourceProvider<ProjectContentEntity> _projectContentImageProvider;


		/// <summary>
		/// Each delegate provider is resolved from Container on first use and reused after that.
		/// </summary>
		private IImageSourceProvider<IContent> ContentImageProvider =>
			_contentImageProvider ?? (_contentImageProvider = Container.GetService<IImageSourceProvider<IContent>>());

		private IImageSourceProvider<FavoriteContentEntity> FavoriteContentImageProvider =>
			_favoriteContentImageProvider ?? (_favoriteContentImageProvider = Container.GetService<IImageSourceProvider<FavoriteContentEntity>>());

		private IImageSourceProvider<ProjectContentEntity> ProjectContentImageProvider =>
			_projectContentImageProvider ?? (_projectContentImageProvider = Container.GetService<IImageSourceProvider<ProjectContentEntity>>());


		public bool HasThumbnail(ISearchableContent parameter, Size size, string name = null) =>
			ProvideImageSource(parameter, size, name) != null;

		/// <summary>
		/// No try/catch here, so an exception from the delegated lookup propagates instead of
		/// becoming false.
		/// </summary>
		public async Task<bool> HasThumbnailAsync(ISearchableContent parameter, Size size, string name = null) =>
			await ProvideImageSourceAsync(parameter, size, name) != null;

		public async Task<bool> HasThumbnailUriAsync(ISearchableContent parameter, Size size, string name = null) =>
			!string.IsNullOrWhiteSpace(await ProvideImageUriAsync(parameter, size, name));

		public ImageSource ProvideImageSource(ISearchableContent parameter, Size size, string name = null)
		{
			{
				// An is-pattern is false for null, so a null parameter skips all branches and
				// reaches the final return.
				if (parameter is IContent content)
					return ContentImageProvider
						.ProvideImageSource(content, size, name);
			}

			{
				// Reached only when the object does not implement IContent.
				if (parameter is ProjectContentEntity projectContent)
					return ProjectContentImageProvider
						.ProvideImageSource(projectContent, size, name);
			}

			{
				if (parameter is FavoriteContentEntity favoriteContent)
					return FavoriteContentImageProvider
						.ProvideImageSource(favoriteContent, size, name);
			}

			return null;
		}

		/// <summary>
		/// Same type order as the sync method, so both always choose the same delegate for a given
		/// object.
		/// </summary>
		public async Task<ImageSource> ProvideImageSourceAsync(ISearchableContent parameter, Size size, string name = null)
		{
			{
				if (parameter is IContent content)
					return await ContentImageProvider
						.ProvideImageSourceAsync(content, size, name);
			}

			{
				if (parameter is ProjectContentEntity projectContent)
					return await ProjectContentImageProvider
						.ProvideImageSourceAsync(projectContent, size, name);
			}

			{
				if (parameter is FavoriteContentEntity favoriteContent)
					return await FavoriteContentImageProvider
						.ProvideImageSourceAsync(favoriteContent, size, name);
			}

			return null;
		}

		/// <summary>
		/// Passes name and size through unchanged; defaulting is left to the chosen provider.
		/// </summary>
		public async Task<string> ProvideImageUriAsync(ISearchableContent parameter, Size size, string name = null)
		{
			{
				if (parameter is IContent content)
					return await ContentImageProvider
						.ProvideImageUriAsync(content, size, name);
			}

			{
				if (parameter is ProjectContentEntity projectContent)
					return await ProjectContentImageProvider
						.ProvideImageUriAsync(projectContent, size, name);
			}

			{
				if (parameter is FavoriteContentEntity favoriteContent)
					return await FavoriteContentImageProvider
						.ProvideImageUriAsync(favoriteContent, size, name);
			}

			// No delegate matched, so the awaited result is null and HasThumbnailUriAsync gives
			// false.
			return null;
		}
	}
}
