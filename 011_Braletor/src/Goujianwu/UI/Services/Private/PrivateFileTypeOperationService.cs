/*
 * Supplies the file-type filter buttons for the private file view: All, Component, Model and
 * Template. Each button's command filters the context passed as its parameter by that type, then
 * records an analytics event describing the resulting query. The operation array is built on first
 * use, and the same instance is returned for every context.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Services.Private
{
    [ImplementLog]
    internal partial class PrivateFileTypeOperationService : LogObject, IOperationService
    {
        /// <summary>
        /// Null until FileTypeOperations is first read; after that it is reused.
        /// </summary>
        private OperationEntity[] _fileTypeOperations;

        private IAnalyzeService AnalyzeService => Container.GetService<IAnalyzeService>();

        /// <summary>
        /// One filter operation per file type, All first; built once.
        /// </summary>
        private OperationEntity[] FileTypeOperations => _fileTypeOperations ?? (_fileTypeOperations = new[]
        {
            BuildOperationEntity(FileType.All),
            BuildOperationEntity(FileType.Component),
            BuildOperationEntity(FileType.Model),
            BuildOperationEntity(FileType.Template)
        });

        public Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            // The context is ignored; every caller gets the same cached array.
            return Task.FromResult(FileTypeOperations);
        }

        public Task<OperationEntity[]> GetOperations(FileSystemItemViewModel fileSystemItemViewModel)
        {
            // A null view model passes a null context, which is ignored in the same way.
            return GetOperations(fileSystemItemViewModel?.Context);
        }

        public event EventHandler RefreshRequired;

        private ImageSource GetFileTypeIcon(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.All:
                    // All gets no icon. Only the four types built above reach this switch, so this
                    // class never hits the default throw.
                    return null;

                case FileType.Component:
                    return Resources.icon_component_16x16.AsImageSource();

                case FileType.Model:
                    return Resources.icon_model_16x16.AsImageSource();

                case FileType.Template:
                    return Resources.icon_template_16x16.AsImageSource();

                default:
                    throw new ArgumentOutOfRangeException(nameof(fileType), fileType, null);
            }
        }

        private OperationEntity BuildOperationEntity(FileType fileType)
        {
            return new OperationEntity
            {
                Command = new CommandEntity(new DelegateCommand(async parameter =>
                {
                    try
                    {
                        // Anything other than a file-system context, including null, makes the
                        // command do nothing.
                        if (!(parameter is IFileSystemContext context))
                        {
                            return;
                        }

                        // The filter is awaited before the options are read, so the tracked query
                        // reflects the context after filtering.
                        await context.FilterByFileType(fileType.ToValueInt());

                        var options = context?.GetOptions();
                        // The type is read back from the context's options rather than taken from
                        // this button, then converted to its string form for tracking.
                        var optionsFileType = (options?.FileType).FromValueInt();
                        // Tracking is skipped when the service resolves to null. The hit count
                        // defaults to 0, and categoryId is always sent as null.
                        AnalyzeService?.Track("cloudComponentQuery", new
                        {
                            hitCount = context?.GetItemsTotalCount() ?? 0,
                            query = new
                            {
                                pattern = options?.Pattern,
                                type = optionsFileType?.ToValueString(),
                                page = options?.Page?.Page,
                                capacity = options?.Page?.PageCapacity,
                                categoryId = default(long?)
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Filter and tracking failures are logged and swallowed, so a button click
                        // never throws.
                        Error(ex);
                    }
                })),
                Header = fileType.GetName(),
                Icons = new IconState(GetFileTypeIcon(fileType))
            };
        }
    }
}
