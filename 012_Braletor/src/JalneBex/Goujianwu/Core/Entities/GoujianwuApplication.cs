/*
 * Groups the host application object, typed as Object, with the program, content, temporary and
 * users folders. The internal constructor limits creation to this assembly.
 */
using Braletor.JalneBex.Goujianwu.Core.Folders;
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public class GoujianwuApplication
    {
        internal GoujianwuApplication() { }

        public Object RevitApplication { get; private set; }

        public ProgramFolder ProgramFolder { get; private set; }

        public ContentFolder ContentFolder { get; private set; }

        public TemporaryFolder TempFolder { get; private set; }

        public UsersFolder UsersFolder { get; private set; }
    }
}
