using System;

namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    public static class PredefinedCommandsExtensions
    {
        /// <summary>
        /// The key a command is registered and looked up under: the member name, e.g. "Delete".
        /// </summary>
        public static string Name(this PredefinedCommands command)
        {
            return Enum.GetName(typeof(PredefinedCommands), command);
        }
    }
}
