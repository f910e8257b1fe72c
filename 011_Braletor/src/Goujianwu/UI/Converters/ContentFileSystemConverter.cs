/*
 * Converts content records into file-system tree items and resolves items back into content. The
 * forward direction is synchronous and wraps its result in a completed task. It packs the space,
 * partition and content ids into one composite id. The backward direction unpacks that tuple and
 * asks the content service for the record. The service is resolved from Container only on first
 * use.
 */
using System;
using System.Threading.Tasks;

using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;

using IConverter = Braletor.Goujianwu.Tools.Interfaces.IAsyncConverter<Braletor.Goujianwu.Core.Interfaces.Model.IContent,
                                                        Braletor.Goujianwu.UI.FileSystem.Entities.FileSystemItem>;

namespace Braletor.Goujianwu.UI.Converters
{
    internal class ContentFileSystemConverter : LogObject, IConverter
    {
        private IContentService _contentService;

        /// <summary>
        /// The service is resolved and cached on first access; this is not synchronized, so
        /// concurrent first calls may each resolve it.
        /// </summary>
        private IContentService ContentService => _contentService ?? (_contentService = Container.GetService<IContentService>());

        public Task<FileSystemItem> ConvertAsync(IContent source)
        {
            if (source == null)
            {
                // Returns a Task holding null, so callers that await it get a null item.
                return Task.FromResult<FileSystemItem>(null);
            }

            // ConvertBackAsync depends on this exact three-part Tuple shape to recover the space,
            // partition and content ids.
            var id = new EntityId(new Tuple<EntityId, EntityId, EntityId>(source.SpaceId, source.PartitionId, source.Id));
            FileSystemItem item;
            if (source.Type == ContentType.Directory)
            {
                // The item receives both the plain content id and the composite id.
                item = new DirectoryItem(source.Id, id)
                       {
                           Name = source.Name
                       };
            }
            else if (source.Type == ContentType.File)
            {
                item = new FileItem(source.Id, id)
                       {
                           Name = source.Name
                       };
                // Tags is stored as an array of anonymous objects, so readers can reach Key and
                // Value only by property name, for example through binding or reflection.
                item.SetValue("Tags", new[]
                                      {
                                          new
                                          {
                                              // IsProcessing is true for any status other than
                                              // Uploaded and Unknown.
                                              Key = "IsParametric",
                                              Value = source.IsParametric
                                          },
                                          new
                                          {
                                              Key = "IsProcessing",
                                              Value = source.Status != ProcessStatus.Uploaded && source.Status != ProcessStatus.Unknown
                                          }
                                      });
            }
            else
            {
                // This throws synchronously, before any Task exists, so callers see the exception
                // at the call rather than from awaiting.
                throw new Exception("Unknown Content Type");
            }

            return Task.FromResult(item);
        }

        public async Task<IContent> ConvertBackAsync(FileSystemItem target)
        {
            // SourceId takes priority over Id; a null target throws NullReferenceException here.
            var id = target.SourceId ?? target.Id;
            var contentIdObject = id.Value as Tuple<EntityId, EntityId, EntityId>;
            // Items whose id does not hold the composite tuple return null without calling the
            // service.
            if (contentIdObject == null)
            {
                return null;
            }
            var result = await ContentService.LookUp(contentIdObject.Item1, contentIdObject.Item2, contentIdObject.Item3);
            // Any non-success result collapses to null, so the caller cannot tell "not found" from
            // other failures.
            return result.Result == Result.Success ? result.Data : null;
        }
    }
}
