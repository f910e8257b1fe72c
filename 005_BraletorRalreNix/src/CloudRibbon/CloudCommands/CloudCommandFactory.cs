/*
 * Finds the command for a given command data: once, it creates one instance of each concrete
 * CloudCommandBase subtype in the executing assembly, then returns the first whose IsMatched
 * accepts the data.
 */
using System.Linq;
using System.Reflection;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.RalreNix.CloudRibbon.CloudCommands
{
    internal class CloudCommandFactory
    {
        #region

        private static CloudCommandFactory _instance;
        private CloudCommandBase[] _cloudCommands;

        #endregion

        private CloudCommandFactory()
        {

        }

        #region Property

        private static CloudCommandFactory Instance => _instance ?? (_instance = new CloudCommandFactory());

        /// <summary>
        /// Built on first access and then cached; Activator.CreateInstance needs a public
        /// parameterless constructor on each subtype.
        /// </summary>
        private CloudCommandBase[] CloudCommands =>
                _cloudCommands ?? (_cloudCommands = Assembly.GetExecutingAssembly().GetConcreteSubTypesOf(typeof(CloudCommandBase))
                                 .Select(System.Activator.CreateInstance)
                                 .Cast<CloudCommandBase>().Where(cloudCommand => cloudCommand != null).ToArray());
        #endregion

        public static CloudCommandBase GetCloudCommand(CloudCommandData cloudCommandData)
        {
            // When several commands match, array order decides; null when none match.
            return Instance.CloudCommands?.FirstOrDefault(cloudCommand => cloudCommand.IsMatched(cloudCommandData));
        }
    }
}
