/*
 * Holds the bindable state for one category page: the category, its content items, and the paging
 * values Page, PageSize and TotalCount. Each setter stores the value and then raises a change
 * notification with the property's name, so bound controls reread it. The content service is
 * resolved from Container on first read and cached. Refresh requests, whether through
 * RefreshToFirstPage or the IRefreshable interface, all go into the single public Refresh method.
 */
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Facades;
using System.Windows.Controls;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels
{
    public class PublicCategoryViewModel : UI.Entities.ObservableObject, IRefreshable
    {
        private CategoryFacade _category;
        private ContentEntityFacade[] _contents;
        private IContentService _contentService;

        public CategoryFacade Category
        {
            get
            {
                return this._category;
            }

            set
            {
                this._category = value;
                OnPropertyChanged("Category");
            }
        }
        public ContentEntityFacade[] Contents
        {
            get
            {
                return this._contents;
            }

            set
            {
                this._contents = value;
                OnPropertyChanged("Contents");
            }
        }

        private int _page;
        public int Page
        {
            get
            {
                return this._page;
            }

            set
            {
                this._page = value;
                OnPropertyChanged("Page");
            }
        }

        private int _pageSize;
        public int PageSize
        {
            get
            {
                return this._pageSize;
            }

            set
            {
                this._pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        private int _totalCount;
        public int TotalCount
        {
            get
            {
                return this._totalCount;
            }

            set
            {
                this._totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        private IContentService ContentService
        {
            get
            {
                // The ??= pattern resolves the service only while the field is null, so later
                // reads return the same cached instance.
                return this._contentService ?? (this._contentService = Container.GetService<IContentService>());
            }
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// The force flag is ignored, so forced and unforced refreshes take the same path.
        /// </summary>
        void IRefreshable.Refresh(bool force) => Refresh();

        public void RefreshToFirstPage()
        {
            Refresh();
        }
    }
}
