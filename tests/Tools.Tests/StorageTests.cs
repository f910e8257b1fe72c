/*
 * Checks JsonFileStorage against real files in a temporary folder. A value stored by one instance
 * is read back by a fresh instance on the same path, and a missing or malformed file reads as
 * null. An instance built with a CacheTimeStrategy keeps returning its own copy after the file
 * changes underneath it. xUnit makes a new class instance per test, so each test gets its own
 * folder, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Braletor.Goujianwu.Tools.Storage;
using Xunit;

namespace Tools.Tests
{
    public class StorageTests : IDisposable
    {
        public class GuideInfo
        {
            public bool Shown { get; set; }

            public string Version { get; set; }
        }

        /// <summary>
        /// The random suffix keeps runs from sharing files; the folder itself only appears once
        /// Store or a test creates it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "StorageTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void Store_WritesJsonFileThatAnotherStorageReadsBack()
        {
            // The user subfolder does not exist yet, so the test also expects Store to create
            // missing directories.
            var path = Path.Combine(_folder, "user", "guide.json");
            new JsonFileStorage<List<GuideInfo>>(path).Store(new List<GuideInfo> { new GuideInfo { Shown = true, Version = "V3.2" } });

            var read = new JsonFileStorage<List<GuideInfo>>(path).Read();

            // Keys are expected in camelCase with no spaces, so this checks the serializer
            // settings and not just the round trip.
            Assert.Contains("\"version\":\"V3.2\"", File.ReadAllText(path));
            Assert.Equal("V3.2", Assert.Single(read).Version);
            Assert.True(read[0].Shown);
        }

        [Fact]
        public void Read_MissingOrCorruptFileGivesNull()
        {
            var missing = Path.Combine(_folder, "missing.json");
            var corrupt = Path.Combine(_folder, "corrupt.json");
            Directory.CreateDirectory(_folder);
            File.WriteAllText(corrupt, "[{\"version\":");

            Assert.Null(new JsonFileStorage<List<GuideInfo>>(missing).Read());
            Assert.Null(new JsonFileStorage<List<GuideInfo>>(corrupt).Read());
        }

        [Fact]
        public void Read_ServesCachedCopyWithinCacheTime()
        {
            var path = Path.Combine(_folder, "features.json");
            var strategy = new CacheTimeStrategy<List<GuideInfo>> { EnableCache = true, CacheTime = TimeSpan.FromMinutes(1) };
            var storage = new JsonFileStorage<List<GuideInfo>>(path, strategy);
            storage.Store(new List<GuideInfo> { new GuideInfo { Version = "V1.0" } });

            File.WriteAllText(path, "[]");

            // Within the one-minute cache time the storing instance still gives its one cached
            // item, while a new instance without a strategy reads the overwritten empty list.
            Assert.Single(storage.Read());
            Assert.Empty(new JsonFileStorage<List<GuideInfo>>(path).Read());
        }
    }
}
