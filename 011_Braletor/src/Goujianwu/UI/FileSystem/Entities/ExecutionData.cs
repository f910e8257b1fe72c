namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    /// <summary>
    /// What one execution of a command did, recorded by the command for the handlers registered
    /// under its name; each command records its own subclass.
    /// </summary>
    public abstract class ExecutionData
    {
    }
}
