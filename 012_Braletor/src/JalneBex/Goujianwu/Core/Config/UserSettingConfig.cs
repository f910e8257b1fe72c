/*
 * Two preference flags, whether to show the guide and whether to show the upload protocol, both
 * false by default.
 */
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Tools.Storage;

namespace Braletor.JalneBex.Goujianwu.Core.Config
{
    public class UserSettingConfig
    {
        private static Braletor.JalneBex.Goujianwu.Tools.Storage.JsonFileStorage<UserSettingConfig> _store;

        public bool ShowGuide { get; set; }

        public bool ShowUploadProtocol { get; set; }
    }
}
