/*
 * Exposes the container inherited from LogObject and reports the generic argument T as its log
 * type.
 */
using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.Tools.Logger
{
    public class ContainerProxy <T> : LogObject
    {
        public IContainer GetContainer()
        {
            return Container;
        }

        protected override System.Type GetLogType()
        {
            return typeof(T);
        }
    }
}
