using System;
using System.Collections.Generic;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    /// <summary>
    /// One entry of a file-system tree, a directory or a file. Besides its own members it carries
    /// named values (tags, flags, owner ids) that the converters set and read back.
    /// </summary>
    public abstract class FileSystemItem
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        protected FileSystemItem(EntityId id) : this(id, null)
        {
        }

        /// <summary>
        /// The source id, when given, is the id the item was built from in its store; converters
        /// read it back before Id.
        /// </summary>
        protected FileSystemItem(EntityId id, EntityId sourceId)
        {
            Id = id;
            SourceId = sourceId;
        }

        public EntityId Id { get; }

        public string Name { get; set; }

        /// <summary>
        /// The directory the item was listed in, or the previous link of an ancestor chain.
        /// </summary>
        public DirectoryItem Parent { get; set; }

        public EntityId SourceId { get; }

        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Gives null for a key that was never set.
        /// </summary>
        public object GetValue(string key)
        {
            return _values.TryGetValue(key, out var value) ? value : null;
        }

        public void SetValue(string key, object value)
        {
            _values[key] = value;
        }
    }
}
