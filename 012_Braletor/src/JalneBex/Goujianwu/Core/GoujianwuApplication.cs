/*
 * Holds the application-wide folder objects and service interfaces on one shared instance, App,
 * which the static constructor creates. Each property has a private setter, so only this class can
 * assign it.
 */
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Core.Interfaces;

namespace Braletor.JalneBex.Goujianwu.Core
{
    public class GoujianwuApplication
    {
        public static GoujianwuApplication App { get; private set; }
        static GoujianwuApplication()
        {
            App = new GoujianwuApplication();
        }
        internal GoujianwuApplication()
        {

        }

        public ContentFolder ContentFolder { get; private set; }
        public ProgramFolder ProgramFolder { get; private set; }
        public TemporaryFolder TempFolder { get; private set; }
        public UsersFolder UsersFolder { get; private set; }

        public IApplicationService ApplicationService { get; private set; }
        public IPublicService PublicService { get; private set; }
        public IPrivateService PrivateService { get; private set; }
        public IUploadService UploadService { get; private set; }
    }
}
