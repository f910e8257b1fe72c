namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// A separator between groups of operations in a menu or a bar.
    /// </summary>
    public class SeparatorEntity : OperationEntity
    {
    }
}
