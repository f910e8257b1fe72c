using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// Describes one request: route and method come from the type's <see cref="RequestDataAttribute"/>,
    /// the parameters from its properties marked with <see cref="RequestDataPropertyAttribute"/>.
    /// </summary>
    public abstract class RequestData : ContainerObject
    {
        private bool _configured;

        /// <summary>
        /// Makes the next send configure the request again, so a retry picks up fresh values such
        /// as a new token.
        /// </summary>
        public RequestData Reset()
        {
            _configured = false;
            return this;
        }

        /// <summary>
        /// Fills values known only at send time. Runs before the first send and after each Reset.
        /// </summary>
        protected virtual Task Configure() => Task.CompletedTask;

        internal async Task EnsureConfigured()
        {
            if (!_configured)
            {
                await Configure().ConfigureAwait(false);
                _configured = true;
            }
        }
    }
}
