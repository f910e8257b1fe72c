// Stand-in for System.Windows.Interactivity (Blend SDK): the trigger action base that part 011's actions derive from.
namespace System.Windows.Interactivity
{
    /// <summary>An action a trigger runs; derived actions do their work in Invoke.</summary>
    public abstract class TriggerAction : DependencyObject
    {
        protected abstract void Invoke(object parameter);
    }

    /// <summary>A trigger action that attaches to objects of type T.</summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
    }
}
