/*
 * Turns a value of type T into a Revit Family through the subclass's GetFamily and then finds a
 * thumbnail for it, either as an ImageSource, a URI string or a yes/no answer. Each lookup runs
 * inside DispatcherService.DispatcherInvoke and tries three image providers in a fixed order.
 * First the ContentSourceId provider, then the ContentId provider, both keyed by a numeric id
 * stored as text in the family's GoujianwuFamilyEntity data, and last the Family provider. The
 * four services are fetched from the inherited Container on first use and cached in fields.
 * Failures are logged, and the public methods return false or null instead of throwing.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Schemas;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.RalreNix.Services
{
    /// <summary>
    /// Subclasses only decide how T maps to a Family; the lookup order and the error handling are
    /// shared by all public methods here.
    /// </summary>
    internal abstract class FamilyThumbnailProvider<T>: LogObject, IImageSourceProvider<T>
    {
        /// <summary>
        /// These fields stay null until the matching property is first read; the properties fill
        /// them from the Container.
        /// </summary>
        private IDispatcherService _dispatcherService;
        private IImageSourceProvider<ContentId> _contentIdImageSourceProvider;
        private IImageSourceProvider<ContentSourceId> _contentSourceIdImageSourceProvider;
        private IImageSourceProvider<Family> _familyImageSourceProvider;

        public IImageSourceProvider<ContentId> ContentIdImageSourceProvider
        {
            get
            {
                // Cached after the first resolve; if the Container returns null, the ?? makes the
                // next read ask the Container again.
                return this._contentIdImageSourceProvider ?? (this._contentIdImageSourceProvider = base.Container.GetService<IImageSourceProvider<ContentId>>());
            }
        }

        private IImageSourceProvider<ContentSourceId> ContentSourceIdImageSourceProvider
        {
            get
            {
                return this._contentSourceIdImageSourceProvider ?? (this._contentSourceIdImageSourceProvider = base.Container.GetService<IImageSourceProvider<ContentSourceId>>());
            }
        }

        private IDispatcherService DispatcherService
        {
            get
            {
                return this._dispatcherService ?? (this._dispatcherService = base.Container.GetService<IDispatcherService>());
            }
        }

        private IImageSourceProvider<Family> FamilyImageSourceProvider
        {
            get
            {
                return this._familyImageSourceProvider ?? (this._familyImageSourceProvider = base.Container.GetService<IImageSourceProvider<Family>>());
            }
        }

        /// <summary>
        /// Returning null here makes every public method return false or null without asking any
        /// provider.
        /// </summary>
        protected abstract Family GetFamily(T parameter);

        /// <summary>
        /// Answers by asking each provider's HasThumbnail in the same order as ProvideImageSource,
        /// so no image needs to be loaded.
        /// </summary>
        public bool HasThumbnail(T parameter, Size size, string name = null)
        {
            try
            {
                // The whole chain runs through the dispatcher. An exception from GetFamily,
                // ReadData or the Family provider reaches the outer catch and gives false.
                return this.DispatcherService.DispatcherInvoke(() =>
                {
                    Family family = this.GetFamily(parameter);
                    if (family == null)
                    {
                        return false;
                    }
                    // Reads the field named by RfaIdFieldName from the family's
                    // GoujianwuFamilyEntity data, as a string.
                    string rfaId = family.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName);

                    long rfaIdVal;

                    // For example, "12345" parses to 12345, and ContentSourceId(12345) and then
                    // ContentId(12345) are tried. A blank, non-numeric or out-of-range value such
                    // as "abc" skips both and goes straight to the Family provider.
                    if (!string.IsNullOrWhiteSpace(rfaId) && long.TryParse(rfaId, out rfaIdVal))
                    {
                        try
                        {
                            // When this provider reports a thumbnail, its own answer is returned.
                            // When it reports none, the ContentId check still runs.
                            if (this.ContentSourceIdImageSourceProvider.HasThumbnail(new ContentSourceId(rfaIdVal), size))
                            {
                                return this.ContentSourceIdImageSourceProvider.HasThumbnail(new ContentSourceId(rfaIdVal), size);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing content-source check is only logged, so the ContentId
                            // check below still runs.
                            this.Error(ex);
                        }

                        try
                        {
                            // The optional name goes to the ContentId and Family providers, but
                            // not to the ContentSourceId provider.
                            if (this.ContentIdImageSourceProvider.HasThumbnail(new ContentId(rfaIdVal), size, name))
                            {
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Error(ex);
                        }
                    }

                    // This is the last fallback, and its answer is returned as is. A family
                    // without a usable id only ever reaches this line.
                    return this.FamilyImageSourceProvider.HasThumbnail(family, size, name);

                });
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike HasThumbnail, this builds the full image through ProvideImageSourceAsync and
        /// checks it against null. It never throws, because that method catches its own errors.
        /// </summary>
        public async Task<bool> HasThumbnailAsync(T parameter, Size size, string name = null)
        {
            return await this.ProvideImageSourceAsync(parameter, size, name) != null;
        }

        public async Task<bool> HasThumbnailUriAsync(T parameter, Size size, string name = null)
        {
            // A URI that is null, empty or whitespace counts as no thumbnail.
            return !string.IsNullOrWhiteSpace(await this.ProvideImageUriAsync(parameter, size, name));
        }

        /// <summary>
        /// Returns the first non-null image from the three providers, tried in the order described
        /// at the top.
        /// </summary>
        public ImageSource ProvideImageSource(T parameter, Size size, string name = null)
        {
            try
            {
                return this.DispatcherService.DispatcherInvoke(() =>
                {
                    Family family = this.GetFamily(parameter);
                    if (family == null)
                    {
                        return null;
                    }
                    string rfaId = family.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName);
                    // Logs the raw stored value, even when it is empty or will fail to parse.
                    this.Info("RfaId read from family schema: " + rfaId);
                    long rfaIdVal;

                    if (!string.IsNullOrWhiteSpace(rfaId) && long.TryParse(rfaId, out rfaIdVal))
                    {
                        this.Info("Try to get thumbnail of family from " + "ContentSourceIdImageSourceProvider");
                        try
                        {
                            ImageSource imageSource;
                            if ((imageSource = this.ContentSourceIdImageSourceProvider.ProvideImageSource(new ContentSourceId(rfaIdVal), size)) != null)
                            {
                                this.Info("Succeed to get thumbnail of family from " + "ContentSourceIdImageSourceProvider");
                                return imageSource;
                            }
                            this.Info("Not found thumbnail of family from " + "ContentSourceIdImageSourceProvider");
                        }
                        catch (Exception ex)
                        {
                            // The exception text goes into the log message, and the chain goes on
                            // to the ContentId provider instead of failing.
                            this.Error(string.Format("Fail to get thumbnail of family from {0}. {1}", "ContentSourceIdImageSourceProvider", ex));
                        }

                        this.Info("Try to get thumbnail of family from " + "ContentIdImageSourceProvider");
                        try
                        {
                            ImageSource imageSource;
                            if ((imageSource = this.ContentIdImageSourceProvider.ProvideImageSource(new ContentId(rfaIdVal), size, name)) != null)
                            {
                                this.Info("Succeed to get thumbnail of family from " + "ContentIdImageSourceProvider");
                                return imageSource;
                            }
                            this.Info("Not found thumbnail of family from " + "ContentIdImageSourceProvider");
                        }
                        catch (Exception ex)
                        {
                            // After this failure is logged, the Family provider is still tried
                            // below.
                            this.Error(string.Format("Fail to get thumbnail of family from {0}. {1}", "ContentIdImageSourceProvider", ex));
                        }
                    }

                    this.Info("Get thumbnail of family from " + "FamilyImageSourceProvider");
                    // The Family provider's result is returned even if it is null, so null here
                    // means that no source had an image.
                    return this.FamilyImageSourceProvider.ProvideImageSource(family, size, name);

                });
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Async version of ProvideImageSource with the same order and logging; each provider's
        /// async method is awaited in turn.
        /// </summary>
        public async Task<ImageSource> ProvideImageSourceAsync(T parameter, Size size, string name = null)
        {
            try
            {
                // The lambda is async, so the provider awaits inside it finish before its result
                // is available. Exceptions that come out of the awaited task land in the catch
                // below and give null.
                return await this.DispatcherService.DispatcherInvoke(async () =>
                {
                    Family family = this.GetFamily(parameter);
                    if (family == null)
                    {
                        return null;
                    }
                    string rfaId = family.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName);
                    this.Info("RfaId read from family schema: " + rfaId);
                    long rfaIdVal;

                    if (!string.IsNullOrWhiteSpace(rfaId) && long.TryParse(rfaId, out rfaIdVal))
                    {
                        this.Info("Try to get thumbnail of family from " + "ContentSourceIdImageSourceProvider");
                        try
                        {
                            ImageSource imageSource;
                            // As in the sync path, the content-source lookup gets only the id and
                            // size, without the name.
                            if ((imageSource = await this.ContentSourceIdImageSourceProvider.ProvideImageSourceAsync(new ContentSourceId(rfaIdVal), size)) != null)
                            {
                                this.Info("Succeed to get thumbnail of family from " + "ContentSourceIdImageSourceProvider");
                                return imageSource;
                            }
                            this.Info("Not found thumbnail of family from " + "ContentSourceIdImageSourceProvider");
                        }
                        catch (Exception ex)
                        {
                            this.Error(string.Format("Fail to get thumbnail of family from {0}. {1}", "ContentSourceIdImageSourceProvider", ex));
                        }

                        this.Info("Try to get thumbnail of family from " + "ContentIdImageSourceProvider");
                        try
                        {
                            ImageSource imageSource;
                            // Reached only when the content-source lookup gave null or threw. It
                            // uses the same number, wrapped as a ContentId.
                            if ((imageSource = await this.ContentIdImageSourceProvider.ProvideImageSourceAsync(new ContentId(rfaIdVal), size, name)) != null)
                            {
                                this.Info("Succeed to get thumbnail of family from " + "ContentIdImageSourceProvider");
                                return imageSource;
                            }
                            this.Info("Not found thumbnail of family from " + "ContentIdImageSourceProvider");
                        }
                        catch (Exception ex)
                        {
                            this.Error(string.Format("Fail to get thumbnail of family from {0}. {1}", "ContentIdImageSourceProvider", ex));
                        }
                    }

                    this.Info("Get thumbnail of family from " + "FamilyImageSourceProvider");
                    // Final fallback, awaited and returned unchecked, so the result can be null.
                    return await this.FamilyImageSourceProvider.ProvideImageSourceAsync(family, size, name);

                });
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Same three-step order, but it yields a URI string. HasThumbnailUriAsync depends on this
        /// method.
        /// </summary>
        public async Task<string> ProvideImageUriAsync(T parameter, Size size, string name = null)
        {
            try
            {
                return await this.DispatcherService.DispatcherInvoke(async () =>
                {
                    Family family = this.GetFamily(parameter);
                    if (family == null)
                    {
                        return null;
                    }
                    string rfaId = family.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName);

                    this.Info("RfaId read from family schema: " + rfaId);

                    long rfaIdVal;

                    if (!string.IsNullOrWhiteSpace(rfaId) && long.TryParse(rfaId, out rfaIdVal))
                    {
                        this.Info("Try to get thumbnail uri of family from " + "ContentSourceIdImageSourceProvider");
                        try
                        {
                            string uri;
                            // The name is passed as null explicitly. A null or whitespace URI
                            // counts as a miss, so the ContentId provider is tried next.
                            if ((uri = await this.ContentSourceIdImageSourceProvider.ProvideImageUriAsync(new ContentSourceId(rfaIdVal), size, null)) != null && !string.IsNullOrWhiteSpace(uri))
                            {
                                this.Info("Succeed to get thumbnail uri of family from " + "ContentSourceIdImageSourceProvider");
                                return uri;
                            }
                            this.Info("Not found thumbnail uri of family from " + "ContentSourceIdImageSourceProvider");
                        }
                        catch (Exception ex)
                        {
                            this.Error(string.Format("Fail to get thumbnail uri of family from {0}. {1}", "ContentSourceIdImageSourceProvider", ex));
                        }

                        this.Info("Try to get thumbnail uri of family from " + "ContentIdImageSourceProvider");
                        try
                        {
                            string uri;
                            // Same rule as above: only a non-blank URI from the ContentId provider
                            // ends the search.
                            if ((uri = await this.ContentIdImageSourceProvider.ProvideImageUriAsync(new ContentId(rfaIdVal), size, name)) != null && !string.IsNullOrWhiteSpace(uri))
                            {
                                this.Info("Succeed to get thumbnail uri of family from " + "ContentIdImageSourceProvider");
                                return uri;
                            }
                            this.Info("Not found thumbnail uri of family from " + "ContentIdImageSourceProvider");
                        }
                        catch (Exception ex)
                        {
                            this.Error(string.Format("Fail to get thumbnail uri of family from {0}. {1}", "ContentIdImageSourceProvider", ex));
                        }
                    }

                    this.Info("Get thumbnail uri of family from " + "FamilyImageSourceProvider");
                    // The Family provider's URI is returned without the blank check used above. A
                    // whitespace result therefore comes out of this method, and
                    // HasThumbnailUriAsync treats it as no thumbnail.
                    return await this.FamilyImageSourceProvider.ProvideImageUriAsync(family, size, name);

                });
            }
            catch (Exception ex)
            {
                // Any exception that comes out of the dispatcher call or the awaited task is
                // logged here, and the caller gets null.
                this.Error(ex);
                return null;
            }
        }
    }
}
