/*
 * Base for folder objects that resolve a root path and create their directories. A subclass calls
 * Initialize from its constructor, which picks the root and then calls the overridable
 * CreateFolders.
 */
using System.IO;

namespace Braletor.Goujianwu.Core.Folders
{
    public abstract class AbstractFolder
    {
        protected abstract string GenerateDefaultRootPath();

        protected AbstractFolder(string rootPath = "")
        {
            RootPath = rootPath;
        }

        public string RootPath { get; private set; }

        protected void CreateFolder(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        protected virtual void CreateFolders()
        {
            CreateFolder(RootPath);
        }

        protected void Initialize(string rootPath = "")
        {
            // The order of choice is a non-blank argument, then the root given to the constructor,
            // then GenerateDefaultRootPath, so Initialize() after base("") uses the default.
            RootPath = string.IsNullOrWhiteSpace(rootPath) ? (string.IsNullOrWhiteSpace(RootPath) ? GenerateDefaultRootPath() : RootPath) : rootPath;
            CreateFolders();
        }
    }
}
