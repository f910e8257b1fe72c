/*
 * Turns the tags of a single selected file into icon-only operation entries. Icon states are
 * looked up per tag name and cached in a dictionary that is created on first use. Only
 * "IsParametric" maps to an icon; other names map to null and are dropped. When the selection is
 * not exactly one file, or that file has no tag array, the result is null rather than an empty
 * array.
 */
using Braletor.Goujianwu.Tools.Collection;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.UI.Services.Private
{
    internal class PrivateTagOperationService
        : BaseOperationService
    {
        private ConcurrentDictionary<string, IUIState<ImageSource>> _iconStates;

        public PrivateTagOperationService(ICommandProvider provider) : base(provider)
        {
        }

        private ConcurrentDictionary<string, IUIState<ImageSource>> IconStates => _iconStates ?? (_iconStates = new ConcurrentDictionary<string, IUIState<ImageSource>>());

        /// <summary>
        /// GetOrAdd stores the factory's result even when it is null, so an unknown name is cached
        /// as null and its switch is not evaluated again.
        /// </summary>
        private IUIState<ImageSource> GetIconState(string key)
        {
            return IconStates.GetOrAdd(key, (name) =>
            {
                switch (name)
                {
                    case "IsParametric":
                        return new IconState(Resources.label_parametric2.AsImageSource());
                }
                return null;
            });
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            var selection = (context as IFileSystemReadonlyContext).GetSelectedItems();
            // A selection that is empty, null or larger than one item produces no tag entries.
            if (selection != null && selection.Length == 1)
            {
                var item = selection.First();
                if (item is FileItem)
                {
                    // Tags are read as a dynamic array; each element must expose Name and a
                    // boolean-usable Value, and these are resolved at run time.
                    var tags = (item as FileItem).GetValue("Tags") as dynamic[];
                    if (tags != null)
                    {
                        // For example, tags {IsParametric, true}, {IsParametric2, true} and {X,
                        // false}: X is dropped by Value, IsParametric2 maps to a null state and is
                        // dropped, and one icon entry remains.
                        var ret = tags.Where(d => d.Value)
                            .Select(d => GetIconState(d.Name))
                            .Where(state => state != null)
                            .Select(state => new OperationEntity
                            {
                                Icons = state
                            }).ToArray();
                        return Task.FromResult(ret);
                    }
                }
            }
            // Callers receive null here, not an empty array.
            return Task.FromResult(default(OperationEntity[]));
        }
    }
}
