/*
 * Keeps per-user click counts for modules in a JSON file in the user's folder, and counts each
 * listed module at most once per user while this service instance lives. The constructor
 * subscribes to user status changes and loads at once. Each load resolves the current user, seeds
 * that user's entered-module flags, makes sure the file exists (copying a default from resources
 * when it is missing), then replaces the in-memory dictionary and raises
 * RefreshModulesClickRecordDictionaryFinished. TryRecordClick reads the same dictionary and flags,
 * increments one count and rewrites the whole file. Both async paths are async void, so callers
 * cannot await them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.Core.Entities.MainWindow;
using Braletor.Goujianwu.Tools.Serialization;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Properties;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services
{
    class ModulesClickRecordService : LogObject, IModulesClickRecordService
    {
        /// <summary>
        /// Raised only after a file was read and deserialized; clearing the dictionary for a user
        /// without an id or for a missing file does not raise it.
        /// </summary>
        public event EventHandler<GeneralEventArgs<Dictionary<string, ModuleClickCountEntity>>> RefreshModulesClickRecordDictionaryFinished;

        /// <summary>
        /// Module name to stored count, as loaded from the user's file; null until first read
        /// through the property, which then substitutes an empty dictionary.
        /// </summary>
        private Dictionary<string, ModuleClickCountEntity> _moduleClickRecordDictionary;
        /// <summary>
        /// User id to module name to whether that module was already counted for that user; it
        /// lives only in memory, so the flags start over with each new service instance.
        /// </summary>
        private Dictionary<long, Dictionary<string, bool>> _usersEnteredModulesRecord;

        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private IUserService UserService => Container.GetService<IUserService>();

        public Dictionary<string, ModuleClickCountEntity> ModuleClickRecordDictionary
        {
            // A null set here, for example from a file that deserializes to null, is turned into a
            // fresh empty dictionary on the next read, which is also what the finished event then
            // receives.
            get => _moduleClickRecordDictionary ?? (_moduleClickRecordDictionary = new Dictionary<string, ModuleClickCountEntity>());
            set => _moduleClickRecordDictionary = value;
        }

        private Dictionary<long, Dictionary<string, bool>> UsersEnteredModulesRecord => _usersEnteredModulesRecord ?? (_usersEnteredModulesRecord = new Dictionary<long, Dictionary<string, bool>>());

        public ModulesClickRecordService()
        {
            // Subscribing before the first load means later status changes trigger a reload; the
            // handler ignores its sender and arguments, which is why nulls are passed here.
            UserService.UserStatusChanged += RefreshModulesClickRecordDictionary;

            RefreshModulesClickRecordDictionary(null, null);
        }

        /// <summary>
        /// Example: user 42 opens /project/all twice with a stored count of 3; the first call flips
        /// the flag and saves 4, the second finds the flag true and returns.
        /// </summary>
        public async void TryRecordClick(string moduleName)
        {
            var resultOfRetrieveUser = await UserService.GetUser();

            if (resultOfRetrieveUser.Result != Result.Succeeded)
            {
                return;
            }
            
            var user = resultOfRetrieveUser.Data;

            var userId = user?.Id?.AsInt64();

            if (userId == null)
            {
                return;
            }
            
            // Leaves when the user has no flag table yet, the module is not one of the seeded
            // names, or it was already counted.
            if (!UsersEnteredModulesRecord.ContainsKey((long)userId) || !UsersEnteredModulesRecord[(long)userId].ContainsKey(moduleName) || UsersEnteredModulesRecord[(long)userId][moduleName])
            {
                return;
            }

            // The flag is set before the count lookup, so a seeded module absent from the loaded
            // file is still marked and is never counted later in this instance.
            UsersEnteredModulesRecord[(long)userId][moduleName] = true;

            if (!ModuleClickRecordDictionary.ContainsKey(moduleName))
            {
                return;
            }

            ModuleClickRecordDictionary[moduleName].ClickCount++;

            var filePath = UsersFolder.Default.GetUserFolder((long)userId).ModuleClickRecordsFilePath;

            // Only an existing file is rewritten; the in-memory count has already been incremented
            // either way.
            if (!File.Exists(filePath))
            {
                return;
            }

            // The whole dictionary is serialized, so the file is overwritten with all counts, not
            // just the changed one.
            var serializedJson = JsonSerializer.GetSerializer().Serialize(ModuleClickRecordDictionary);

            File.WriteAllText(filePath, serializedJson, Encoding.UTF8);
        }

        /// <summary>
        /// Copies the embedded default click record bytes to the given path, creating its directory
        /// first; a null path is ignored and every exception is swallowed, so callers must check
        /// File.Exists afterwards, as the refresh does.
        /// </summary>
        public void WriteDefaultConfigFileFromResource(string targetFullPath)
        {
            try
            {
                if (targetFullPath == null)
                {
                    return;
                }
                var directory = Path.GetDirectoryName(targetFullPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                    // Rechecked so that a directory that could not be made ends the method before
                    // writing.
                    if (!Directory.Exists(directory))
                    {
                        return;
                    }
                }

                var content = Resources.UserModuleClickRecord;
                File.WriteAllBytes(targetFullPath, content);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If fetching the user fails the current dictionary is kept; if the user has no id it is
        /// cleared; the finished event is not raised in either case.
        /// </summary>
        private async void RefreshModulesClickRecordDictionary(object sender, GeneralEventArgs<UserStatus> e)
        {
            var resultOfRetrieveUser = await UserService.GetUser();

            if (resultOfRetrieveUser.Result != Result.Succeeded)
            {
                return;
            }
            
            var user = resultOfRetrieveUser.Data;

            var userId = user?.Id?.AsInt64();

            if (userId == null)
            {
                ModuleClickRecordDictionary.Clear();

                return;
            }

            // Seeded only the first time a user is seen, so flags survive reloads for the same
            // user; only these eleven names can ever be counted by TryRecordClick.
            if (!UsersEnteredModulesRecord.ContainsKey((long) userId))
            {
                UsersEnteredModulesRecord[(long) userId] = new Dictionary<string, bool>
                {
                    {"/public/all", false},
                    {"/public/brand/brands", false},
                    {"/public/scene/scenes", false},
                    {"/private/cloud", false},
                    {"/private/collected", false},
                    {"/private/favorite", false},
                    {"/project/all", false},
                    {"/project/recent", false},
                    {"/enterprise/all", false},
                    {"/enterprise/templet", false},
                    {"/enterprise/resources", false}
                };
            }
            
            try
            {
                var filePath = UsersFolder.Default.GetUserFolder((long)userId).ModuleClickRecordsFilePath;

                var directory = Path.GetDirectoryName(filePath);

                // GetDirectoryName returns null for a root path, hence the null check.
                if (directory != null && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                if (!File.Exists(filePath))
                {
                    WriteDefaultConfigFileFromResource(filePath);
                }

                // Checked again because the default copy fails silently.
                if (!File.Exists(filePath))
                {
                    ModuleClickRecordDictionary.Clear();

                    return;
                }

                var content = File.ReadAllText(filePath, Encoding.UTF8);

                // Replaces the dictionary object as a whole, so references handed out earlier keep
                // the old counts.
                ModuleClickRecordDictionary = JsonSerializer.GetSerializer().Deserialize<Dictionary<string, ModuleClickCountEntity>>(content);

                RefreshModulesClickRecordDictionaryFinished?.Invoke(this, new GeneralEventArgs<Dictionary<string, ModuleClickCountEntity>>(ModuleClickRecordDictionary));
            }
            catch (Exception exception)
            {
                // Any read or parse failure is logged and leaves the previous dictionary in place.
                Error(exception);
            }
        }
    }
}
