namespace Braletor.Goujianwu.Tools.IoC.Interfaces
{
    /// <summary>
    /// Registers a part's services in a container.
    /// </summary>
    public interface IServiceInitializer
    {
        void Initialize(IContainer container);
    }
}
