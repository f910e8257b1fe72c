namespace Braletor.Goujianwu.UI.Interfaces
{
    /// <summary>
    /// A visual (an icon, a brush ...) in the three states a control shows: normal, active and disabled.
    /// </summary>
    public interface IUIState<out T>
    {
        T Normal { get; }

        T Active { get; }

        T Disabled { get; }
    }
}
