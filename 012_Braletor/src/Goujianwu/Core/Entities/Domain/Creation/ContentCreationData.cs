/*
 * Request for creating one content item. The action and an optional progress handler are fixed at
 * construction. The name, parent id, source id, upload id and data stream are set afterwards. The
 * one-argument constructor passes a null progress handler.
 */
using System.IO;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities.Domain.Creation
{
	public class ContentCreationData
	{
		public ContentCreationData(ContentCreationAction action) : this(action, null)
		{
		}

		public ContentCreationData(ContentCreationAction action, IProgress progressHandler)
		{
			Action = action;
			ProgressHandler = progressHandler;
		}

		public ContentCreationAction Action { get; }

		public Stream ContentStream { get; set; }

		public string Name { get; set; }

		public EntityId ParentContentId { get; set; }

		public IProgress ProgressHandler { get; }

		public EntityId SourceContentId { get; set; }

		public EntityId UploadId { get; set; }
	}
}
