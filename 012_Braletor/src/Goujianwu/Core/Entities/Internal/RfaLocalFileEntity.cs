/*
 * Immutable pair of a name and a file path, both fixed when the object is constructed.
 */
namespace Braletor.Goujianwu.Core.Entities.Internal {

    public class RfaLocalFileEntity {

        public RfaLocalFileEntity(string name, string path) {
            this.Name = name;
            this.Path = path;
        }

        public string Name { get; }

        public string Path { get; }
    }
}
