using System.Collections.Generic;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Events
{
	/// <summary>
	/// What happened to one item, named by its id, with the property changes that make it up.
	/// </summary>
	public class ChangeItem
	{
		public ChangeItem(ChangeType type, EntityId id, params Change[] changes)
		{
			Type = type;
			Id = id;
			Changes = changes;
		}

		public IEnumerable<Change> Changes { get; }

		public EntityId Id { get; }

		public ChangeType Type { get; }
	}
}
