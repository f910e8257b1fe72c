/*
 * Data holder for one release note: name, version, description, a publish time kept as a string,
 * and a nullable show flag.
 */
using System;

namespace Braletor.Goujianwu.Core.Entities.Business
{
    public class ReleaseNoteEntity
    {
        public string Description { get; set; }

        public long? Id { get; set; }

        public string Name { get; set; }

        public string PublishTime { get; set; }

        public bool? Show { get; set; }

        public string Version { get; set; }
    }
}
