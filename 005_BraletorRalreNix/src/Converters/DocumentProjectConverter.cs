/*
 * Converts between a Revit document and a project entity. Convert builds the entity from the
 * document's id, title and path, and marks whether it is the active document and whether it is a
 * family document. ConvertBack asks the document service for the document with the entity's id.
 * Both return null on failure instead of throwing.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.RalreNix.Converters
{
	public class DocumentProjectConverter : LogObject, IConverter<Document, ProjectEntity>
	{
		private IDocumentService Document => Container.GetService<IDocumentService>();
		private UIApplication _uiApp;
		private UIApplication UIApp => _uiApp ?? (_uiApp = Container.GetService<UIApplication>());

		public ProjectEntity Convert(Document source)
		{
			try {
				var documentId = source.DocumentId();

				// Documents without an id give null rather than an entity with an empty key.
				if (string.IsNullOrWhiteSpace(documentId)) {
					return null;
				}

				// The flag is true only for the active document, and false for all when none is
				// active.
				return new ProjectEntity(new EntityId(documentId), UIApp.ActiveUIDocument?.Document.DocumentId() == documentId, source.IsFamilyDocument)
				       {
					       Name = source.Title,
					       PathName = source.PathName
				       };
			}
			catch (Exception e) {
				Console.WriteLine(e);
				return null;
			}
		}

		public Document ConvertBack(ProjectEntity target)
		{
			try {
				return Document.GetDocument(target.Id.AsString());
			}
			catch (Exception e) {
				Error(e);
				return null;
			}
		}
	}
}
