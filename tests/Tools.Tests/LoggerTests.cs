using System.IO;
using Braletor.Goujianwu.Tools.Logger;
using Xunit;

namespace Tools.Tests
{
    public class LoggerTests
    {
        private class Importer : LogObject
        {
            public void Import() => Info("imported 3 families");
        }

        [Fact]
        public void LogObjectWritesItsLineToTheConfiguredFile()
        {
            // The random folder and its "log" subfolder do not exist yet, so the log file's
            // directories have to be created on the first write.
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "log", "test.log");
            LogConfig.Config.LogFile = file;

            new Importer().Import();

            // FileShare.ReadWrite lets the file be opened while the logger may still hold it open
            // for writing.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                var text = reader.ReadToEnd();
                Assert.Contains($"[INFO]", text);
                // The type prints with its full nested name, "Tools.Tests.LoggerTests+Importer".
                Assert.Contains($"[{typeof(Importer)}]", text);
                Assert.Contains("imported 3 families", text);
            }
        }
    }
}
