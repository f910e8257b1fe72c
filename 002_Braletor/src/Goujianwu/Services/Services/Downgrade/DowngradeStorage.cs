/*
 * Saves and loads one downgrade record per user as a JSON file in that user's folder. Read finds
 * the current user through IUserService, but Write uses the UserId on the record itself, so a
 * record goes to its owner's file whoever is logged in. Each file path gets one JsonFileStorage
 * with 30-second caching, created on first use and kept in Stores. Records are copied into a
 * private storage entity that flattens EntityId values to long for serialization and rebuilds them
 * on access. Failures are logged and give null or false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Serialization;
using Braletor.Goujianwu.Tools.Storage;
using Newtonsoft.Json;
using JsonSerializer = Braletor.Goujianwu.Tools.Serialization.JsonSerializer;

namespace Braletor.Goujianwu.Services.Services.Downgrade
{
    internal class DowngradeStorage : LogObject, IDowngradeStorage
    {
        #region Private Properties
        /// <summary>
        /// Keyed by file path, so repeated calls for the same user reuse one storage object and its
        /// cache.
        /// </summary>
        private IDictionary<string, IStorage<DowngradeDataStorageEntity>> _stores;
        private IDictionary<string, IStorage<DowngradeDataStorageEntity>> Stores =>
            _stores ?? (_stores = new Dictionary<string, IStorage<DowngradeDataStorageEntity>>());
        private IUserService UserService
        {
            get { return Container.GetService<IUserService>(); }
        }
        #endregion

        #region Public Methods
        public async Task<IDowngradeData> Read()
        {
            try
            {
                // user
                var userResult = await UserService.GetUser();
                // A failed, unsuccessful or empty user result is turned into an exception, so the
                // catch below logs it and returns null.
                if (userResult == null || userResult.Result != Result.Success || userResult.Data == null)
                {
                    throw new Exception("fail to get user");
                }

                var store = GetStore(userResult.Data.Id);
                if (store == null)
                {
                    throw new Exception("fail to get store");
                }
                var downgradeData = store.Read();
                Info("downgrade data read: " + JsonSerializer.GetSerializer().Serialize(downgradeData));

                return downgradeData;
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        public async Task<bool> Write(IDowngradeData downgradeData)
        {
            try
            {
                if (downgradeData == null)
                {
                    throw new Exception("downgrade data is null");
                }

                var store = GetStore(downgradeData.UserId);
                if (store == null)
                {
                    throw new Exception("fail to get store");
                }

                // Copying into the storage entity turns Id and UserId into nullable longs, so the
                // record serializes as plain numbers.
                var storageEntity = new DowngradeDataStorageEntity(downgradeData);
                store.Store(storageEntity);

                Info("downgrade data written: " + JsonSerializer.GetSerializer().Serialize(storageEntity));

                // The work above is synchronous; the result is only wrapped to fit the async
                // signature.
                return await Task.FromResult(true);
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        [JsonObject]
        private class DowngradeDataStorageEntity : IDowngradeData
        {
            private EntityId _id;
            private EntityId _userId;

            /// <summary>
            /// The parameterless constructor lets Json.NET create the entity when the file is read.
            /// </summary>
            public DowngradeDataStorageEntity()
            {
            }

            public DowngradeDataStorageEntity(IDowngradeData downgradeData)
            {
                CreateTime = downgradeData.CreateTime;
                Id = downgradeData.Id?.AsInt64();
                LocalFilePath = downgradeData.LocalFilePath;
                Name = downgradeData.Name;
                PollingIndex = downgradeData.PollingIndex;
                SourceVersion = downgradeData.SourceVersion;
                Status = downgradeData.Status;
                TargetVersion = downgradeData.TargetVersion;
                UserId = downgradeData.UserId?.AsInt64();
            }

            public DateTime CreateTime { get; set; }

            public long? Id { get; set; }

            public string LocalFilePath { get; set; }

            public string Name { get; set; }

            public int PollingIndex { get; set; }

            public int? SourceVersion { get; set; }

            public DowngradeStatus Status { get; set; }

            public int? TargetVersion { get; set; }

            public long? UserId { get; set; }

            /// <summary>
            /// Built from the stored long on first access and reused after that.
            /// </summary>
            [JsonIgnore]
            EntityId IModel.Id => _id ?? (_id = new EntityId(Id));

            [JsonIgnore]
            EntityId IDowngradeData.UserId
            {
                get
                {
                    // The cached EntityId is returned only while it still matches UserId. If
                    // UserId changes, for example from 5 to 7, a new EntityId(7) replaces the
                    // cached one.
                    if ((_userId?.AsInt64()) == UserId)
                        return _userId;
                    return _userId = new EntityId(UserId);
                }
                // Setting through the interface stores only the long; the getter then rebuilds the
                // EntityId to match.
                set { UserId = value?.AsInt64(); }
            }
        }

        #endregion

        #region Private Methods

        private IStorage<DowngradeDataStorageEntity> GetStore(EntityId userId)
        {
            try
            {
                var storePath = GetStorePath(userId);
                // A null or blank path, from a missing user ID or a failed folder lookup, is
                // logged and gives a null store.
                if (storePath == null || string.IsNullOrWhiteSpace(storePath))
                {
                    throw new Exception("fail to get store path");
                }
                if (!Stores.ContainsKey(storePath))
                {
                    Stores.Add(storePath,
                        new JsonFileStorage<DowngradeDataStorageEntity>(storePath, new CacheTimeStrategy<DowngradeDataStorageEntity>()
                        {
                            EnableCache = true,
                            CacheTime = TimeSpan.FromSeconds(30),
                        }));
                }
                return Stores[storePath];
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        private string GetStorePath(EntityId userId)
        {
            try
            {
                // A null EntityId, or one whose AsInt64 gives no value, produces no path.
                var realUserId = userId?.AsInt64();
                if (!realUserId.HasValue)
                    return null;
                return UsersFolder
                    .Default
                    .GetUserFolder(realUserId.Value)
                    .DowngradeRecordFilePath;
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        #endregion
    }
}
