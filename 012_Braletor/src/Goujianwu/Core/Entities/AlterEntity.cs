/*
 * Carries requested edits: a batch of models with one property and its new value, or a single item
 * before and after it was altered.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Core.Entities
{
	public class AlterEntityCollection<T> where T : IModel
	{
		public AlterEntityCollection(IEnumerable<T> original, AlterableProperty property, object value)
		{
			Original = original;
			Property = property;
			// Value is stored as object, so callers must cast it to fit Property.
			Value = value;
		}

		public IEnumerable<T> Original { get; }

		public AlterableProperty Property { get; }

		public object Value { get; }
	}

	public class AlterEntity<T>
	{
		public AlterEntity(T original, T altered)
		{
			Original = original;
			Altered = altered;
		}

		public T Original { get; }

		public T Altered { get; }
	}
}
