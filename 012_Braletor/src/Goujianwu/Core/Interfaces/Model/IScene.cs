/*
 * Declares a model that adds a settable scene thumbnail URI string.
 */
namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IScene : IModel
    {
        string SceneThumbnailUri { get; set; }
    }
}
