namespace Braletor.Goujianwu.Core.Events
{
	/// <summary>
	/// One changed property of an item: its name with the value before and after.
	/// </summary>
	public class Change
	{
		public Change(string propertyName, object oldValue, object newValue)
		{
			PropertyName = propertyName;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public object NewValue { get; }

		public object OldValue { get; }

		public string PropertyName { get; }
	}
}
