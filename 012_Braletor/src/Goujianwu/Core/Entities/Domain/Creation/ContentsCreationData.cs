/*
 * Request for creating several items at once from source ids under one parent, with a name. The
 * action is fixed at construction.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities.Domain.Creation
{
	public class ContentsCreationData
	{
		public ContentsCreationData(ContentsCreationAction action) => Action = action;

		public ContentsCreationAction Action { get; }

		public string Name { get; set; }

		public EntityId ParentContentId { get; set; }

		public EntityId[] SourceContentIds { get; set; }
	}
}
