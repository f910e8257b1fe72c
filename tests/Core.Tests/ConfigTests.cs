/*
 * Checks that a ConfigBase settings object written to its file is read back from that file as a
 * new object.
 */
using System.IO;
using System.Runtime.Serialization;
using Braletor.Goujianwu.Core.Config;
using Xunit;

namespace Core.Tests
{
    public class ConfigTests
    {
        [DataContract]
        public class LibrarySettings : ConfigBase
        {
            public LibrarySettings(string configFilePath) : base(configFilePath) { }

            [DataMember]
            public string LastCategory { get; set; }

            public static LibrarySettings Load(string path) => CreateOrRead<LibrarySettings>(path, false);

            public static void Forget(string path) => Configs.Remove(path);
        }

        [Fact]
        public void ConfigWrittenToFileIsReadBackFromIt()
        {
            // A random folder means each run starts without a settings file at that path.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "settings.guc");
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var settings = LibrarySettings.Load(path);
            settings.LastCategory = "Doors";
            settings.WriteToFile();
            // The path is dropped from Configs, so the second Load cannot hand back the object
            // above; NotSame confirms this before the value is compared.
            LibrarySettings.Forget(path);

            var read = LibrarySettings.Load(path);

            Assert.NotSame(settings, read);
            Assert.Equal("Doors", read.LastCategory);
        }
    }
}
