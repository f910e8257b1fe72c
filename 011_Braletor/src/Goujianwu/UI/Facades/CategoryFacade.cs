/*
 * Wraps an ICategory as a selectable node in a category tree. Children are built on first read by
 * the subclass's CreateChildren, and each gets this node as Parent and a Level one deeper. The
 * model's Subjects strings are wrapped on first read as SubjectFacade items. Selection behaves
 * like radio buttons at two levels: a selected category clears its siblings through
 * Parent.Children, and a selected subject clears the other subjects of the same category.
 * Subclasses supply the icon colours and size, and the icon provider is resolved from Container on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    public abstract class CategoryFacade : SelectableObject, IComparable, IFacade<ICategory>
    {
        private List<CategoryFacade> _children;
        private ICommand _expandCommand;
        private bool _isExpanded;
        private int _level;
        private ICategoryIconProvider _provider;
        private SubjectFacade[] _subjects;
        private bool _show = true;

        /// <summary>
        /// The model's PropertyChanged is subscribed only when the model implements
        /// INotifyPropertyChanged; otherwise nothing forwards model changes.
        /// </summary>
        protected CategoryFacade(ICategory model, IRefreshable refreshable = null, ICommand command = null)
        {
            Model = model;
            var observableModel = model as INotifyPropertyChanged;
            if (observableModel != null)
                observableModel.PropertyChanged += ObservableModel_PropertyChanged;
            Children = null;
            DataRefresher = refreshable;
            Command = command;
        }

        public EntityId CategoryId => Model.Id;

        public ICommand ChangeExpandedCommand
        {
            get { return _expandCommand ?? (_expandCommand = new DelegateCommand(parameter => { })); }
        }

        /// <summary>
        /// Built on first read: for example, the children of a Level 0 root get Level 1. When
        /// CreateChildren returns null, nothing is cached and the next read calls it again. A list
        /// assigned through the setter is stored as given, without Parent or Level being set.
        /// </summary>
        public List<CategoryFacade> Children
        {
            get { return _children ?? (_children = CreateChildren()?.Select(c =>
            {
                c.Parent = this;
                c.Level = Level + 1;
                return c;
            }).ToList()); }
            set { _children = value; OnPropertyChanged(nameof(Children)); }
        }

        public ICommand Command { get; }

        public string DisplayName => Model.Name;

        public long FilteredCount
            => Model?.FilteredCount ?? 0L;

        public virtual bool HasSubjects
            => Subjects != null && Subjects.Length > 0;

        public virtual ImageSource IconDisabled
            => Provider?.GetIcon(new IconOptions(CategoryId, IconSize, DisabledHex));

        public virtual ImageSource IconHovered
            => Provider?.GetIcon(new IconOptions(CategoryId, IconSize, HoveredHex));

        public virtual ImageSource IconNormal
            => Provider?.GetIcon(new IconOptions(CategoryId, IconSize, NormalHex));

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnExpandChanged();
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public int Level
        {
            get { return _level; }
            set { _level = value; OnPropertyChanged(nameof(Level)); }
        }

        public ICategory Model { get; set; }

        public string Name => Model.Name;

        public CategoryFacade Parent { get; set; }

        /// <summary>
        /// Reads the name of the first selected subject, or null. Setting selects the first subject
        /// with exactly that name; an unknown name or a null Subjects changes nothing. Clearing the
        /// other subjects is left to SubjectFacade_SelectionChanged.
        /// </summary>
        public string SelectedSubject
        {
            get { return Subjects?.FirstOrDefault(subject => subject.IsSelected)?.Name; }
            set
            {
                var subjectFacade = Subjects?.FirstOrDefault(sub => sub.Name == value);
                if (subjectFacade != null)
                    subjectFacade.IsSelected = true;
            }
        }

        /// <summary>
        /// Setting selects only a facade found in the current Subjects array; PropertyChanged is
        /// raised either way.
        /// </summary>
        public SubjectFacade SelectedSubjectFacade
        {
            get { return Subjects?.FirstOrDefault(subject => subject.IsSelected); }
            set
            {
                var subjectFacade = Subjects?.FirstOrDefault(sub => sub == value);
                if (subjectFacade != null)
                    subjectFacade.IsSelected = true;
                this.OnPropertyChanged(nameof(SelectedSubjectFacade));
            }
        }

        public bool Show
        {
            get { return _show;}
            set { _show = value; OnPropertyChanged(nameof(Show)); }
        }

        /// <summary>
        /// Cached array with one facade per string in Model.Subjects, each sharing this node's
        /// DataRefresher. While Model.Subjects is null, nothing is cached and each read tries
        /// again. SetSubjects drops the cache.
        /// </summary>
        public SubjectFacade[] Subjects
        {
            get
            {
                return _subjects ?? (_subjects = Model.Subjects?.Select(subject =>
                {
                    var subjectFacade = new SubjectFacade(new SubjectEntity {Name = subject}, DataRefresher);
                    subjectFacade.SelectionChanged += SubjectFacade_SelectionChanged;
                    return subjectFacade;
                }).ToArray());
            }
        }

        public long TotalCount
            => Model?.TotalCount ?? 0L;

        protected IRefreshable DataRefresher { get; }

        protected ICategoryIconProvider Provider => _provider ?? (_provider = Container.GetService<ICategoryIconProvider>());

        protected abstract string DisabledHex { get; }

        protected abstract string HoveredHex { get; }

        protected abstract int IconSize { get; }

        protected abstract string NormalHex { get; }

        /// <summary>
        /// Convert.ToInt32 throws when the id value is not numeric, and that surfaces from
        /// CompareTo.
        /// </summary>
        private int? Id => Convert.ToInt32(CategoryId.Value);

        protected abstract List<CategoryFacade> CreateChildren();

        /// <summary>
        /// Orders categories by numeric id, so ids 3 and 12 sort as 3 before 12 rather than by
        /// text. Anything that is not a CategoryFacade compares as greater than this one.
        /// </summary>
        public int CompareTo(object obj)
        {
            var categoryFacade = obj as CategoryFacade;
            if (categoryFacade == null) return -1;
            if (Id != null && categoryFacade.Id != null)
                return Id.Value.CompareTo(categoryFacade.Id.Value);
            if (Id != null) return -1;
            return 1;
        }

        /// <summary>
        /// Equality goes by CategoryId alone, whatever the subclass. GetHashCode hashes the same
        /// id, so equal facades land together in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            var categoryFacade = obj as CategoryFacade;
            return categoryFacade != null && CategoryId.Equals(categoryFacade.CategoryId);
        }

        public override int GetHashCode()
        {
            var categoryId = CategoryId;
            return categoryId != null ? categoryId.GetHashCode() : int.MinValue;
        }

        protected virtual void OnExpandChanged()
        {
        }

        /// <summary>
        /// Acts only on selection, not on deselection. It first clears IsSelected on every sibling
        /// under the same Parent. It then re-runs the parent's handler, which continues upward only
        /// while that parent is itself selected. Finally it makes bindings reread Subjects. A root
        /// with no Parent skips the first two steps.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            if (IsSelected)
            {
                Parent?.Children?.Where(c => !c.Equals(this)).ToList().ForEach(c => c.IsSelected = false);
                Parent?.OnSelectionChanged();
                OnPropertyChanged(nameof(Subjects));
            }
        }

        /// <summary>
        /// Replaces the model's list and clears the cached facades, so the next read of Subjects
        /// builds fresh ones. The three notifications refresh the list, whether it has entries, and
        /// the selected name.
        /// </summary>
        internal void SetSubjects(string[] subjects)
        {
            Model.Subjects = subjects;
            _subjects = null;
            OnPropertyChanged(nameof(Subjects));
            OnPropertyChanged(nameof(HasSubjects));
            OnPropertyChanged(nameof(SelectedSubject));
        }

        private void Expand(bool expand)
        {
            _isExpanded = expand;
            OnPropertyChanged(nameof(IsExpanded));
        }

        /// <summary>
        /// Re-raised under the same name, so only model property names that match a property here
        /// reach bindings.
        /// </summary>
        private void ObservableModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// When a subject becomes selected, every subject with a different Id is deselected, then
        /// the selected name and HasSubjects are re-announced. Deselection events are ignored.
        /// </summary>
        private void SubjectFacade_SelectionChanged(object sender, EventArgs e)
        {
            var subject = sender as SubjectFacade;
            if (subject != null && subject.IsSelected)
            {
                Subjects.Where(sub => sub.Id != subject.Id).ToList().ForEach(sub => sub.IsSelected = false);
                OnPropertyChanged(nameof(SelectedSubject));
                OnPropertyChanged(nameof(HasSubjects));
            }
        }
    }
}
