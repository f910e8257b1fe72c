/*
 * Manages the per-user storage root, which holds a shared folder for all users and one UserFolder
 * per user id. Initialize creates the root and the shared folder. GetUserFolder builds each user
 * folder on first request and caches it, so each id maps to one instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Braletor.Goujianwu.Core.Folders
{
    public sealed class UsersFolder : AbstractFolder
    {
        public static readonly UsersFolder Default = new UsersFolder();

        internal UsersFolder(string rootPath = "") : base(rootPath)
        {
            Initialize();
        }

        /// <summary>
        /// Entries are kept for the life of this object, and nothing here removes them.
        /// </summary>
        private Dictionary<long, UserFolder> UserFolders { get; } = new Dictionary<long, UserFolder>();

        public string SystemConfigFilePath => Path.Combine(AllUserFolder, Constants.SystemConfigFileName);

        public string UserRecordsFilePath => Path.Combine(AllUserFolder, Constants.UserRecordsFileName);

        private string AllUserFolder => Path.Combine(RootPath, Constants.AllUserFolderName);

        public UserFolder GetUserFolder(long userId)
        {
            if (UserFolders.ContainsKey(userId))
            {
                return UserFolders[userId];
            }

            // On the first request for an id, the folder is rooted at RootPath\<id>, and its
            // constructor creates the directory before the folder is cached.
            var userFolder = new UserFolder(RootPath, userId);
            UserFolders.Add(userId, userFolder);
            return userFolder;
        }

        protected override void CreateFolders()
        {
            base.CreateFolders();

            CreateFolder(AllUserFolder);
        }

        protected override string GenerateDefaultRootPath()
        {
            // The default root is under the user's Personal (Documents) folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Constants.BraletorUserFolderName, Constants.GoujianwuFolderName);
        }
    }
}
