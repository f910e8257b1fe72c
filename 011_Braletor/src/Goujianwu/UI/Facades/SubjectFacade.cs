/*
 * Selectable wrapper around a SubjectEntity, whose name edits go straight to the entity. When its
 * selection changes, it asks the shared refresher, if one was given, to go back to the first page
 * of results.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    public class SubjectFacade : SelectableObject, IFacade<SubjectEntity>
    {
        public SubjectFacade(SubjectEntity subject, IRefreshable refreshable = null)
        {
            Model = subject;
            DataRefresher = refreshable;
        }

        public EntityId Id => Model.Id;

        public SubjectEntity Model { get; }

        public string Name
        {
            get { return Model.Name; }
            set { Model.Name = value; OnPropertyChanged(nameof(Name)); }
        }

        private IRefreshable DataRefresher { get; }

        /// <summary>
        /// Runs for both selection and deselection, since IsSelected is not checked.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            DataRefresher?.RefreshToFirstPage();
        }
    }
}
