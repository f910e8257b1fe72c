using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Core
{
    /// <summary>
    /// Base class for objects that log, resolve services from the container and read the running
    /// application's identity and folders.
    /// </summary>
    public abstract class RuntimeObject : LogObject
    {
        private IRuntime _runtime;

        /// <summary>
        /// Resolved from the container on first use and then reused.
        /// </summary>
        protected IRuntime Runtime => _runtime ?? (_runtime = Container.GetService<IRuntime>());
    }
}
