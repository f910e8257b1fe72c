using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.Tools.IoC
{
    /// <summary>
    /// Base class for objects that resolve services from the shared container. The [Inject]
    /// properties are filled on construction, before the derived constructor runs.
    /// </summary>
    public abstract class ContainerObject
    {
        protected ContainerObject()
        {
            Container.InjectProperties(this);
        }

        protected IContainer Container => SimpleContainer.Container;
    }
}
