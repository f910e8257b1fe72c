/*
 * Derives what the pager shows. The item count and capacity give the page count; the page count,
 * less the first and last pages and capped by MaxDisplayPageCount, gives the number of middle
 * buttons; and the current page picks which consecutive pages those buttons hold, with flags for
 * gaps on either side. Setters cascade: PageCount sets DisplayPageCount, which, like CurrentPage,
 * rebuilds PageArray, which sets the fold flags. The commands exist only after OnInitialized, and
 * each one writes its result back to the Pager's CurrentPage.
 */
namespace Braletor.Goujianwu.UI.Controls.PagerControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Braletor.Goujianwu.UI.Attributes;
    using Braletor.Goujianwu.UI.Models;
    using Braletor.Goujianwu.UI.ViewModels;

    [TargetView(typeof(Pager))]
    public class PagerViewModel : BaseViewModel
    {
        private int _displayPageCount;

        private bool _foldPagesAfter;

        private bool _foldPagesFront;

        private bool _hasNextPage;

        private bool _hasPrevPage;

        private int _itemsCount;

        private int _maxDisplayPageCount;

        private List<int> _pageArray;

        private int _pageCapacity;

        /// <summary>
        /// Page numbers are one-based, and CurrentPage never goes below this, even with no pages.
        /// </summary>
        public int FirstPage { get; } = 1;

        public PagerModel Model { get; } = new PagerModel();

        /// <summary>
        /// Hides base.View behind a cast to Pager so the commands can write back to the control;
        /// any other view type makes reads throw InvalidCastException.
        /// </summary>
        private new Pager View => (Pager)base.View;

        public override string Name { get; } = "Pager";

        /// <summary>
        /// The cap is set first, so it is already 5 when PageCapacity derives the page count (0
        /// with no items) and the button count from it.
        /// </summary>
        public PagerViewModel()
        {
            this.MaxDisplayPageCount = 5;
            this.PageCapacity = 30;

            this.ShowGoToPageComponentsOnPageCount = pageCount => false;
            
        }

        public int CurrentPage
        {
            get
            {
                return this.Model.CurrentPage;
            }
            set
            {
                // The upper bound is applied first and then the lower, so the lower wins when they
                // cross. With PageCount 0, a request for 5 is cut to 0 and then raised to 1; with
                // 10 pages, 12 becomes 10.
                var tempValue = value;

                if (tempValue > this.Model.PageCount)
                {
                    tempValue = this.Model.PageCount;
                }

                if (tempValue < this.FirstPage)
                {
                    tempValue = this.FirstPage;
                }

                this.Model.CurrentPage = tempValue;

                this.DecidePageArray();

                this.OnPropertyChanged();
                this.OnPropertyChanged(() => this.HasPrevPage);
                this.OnPropertyChanged(() => this.HasNextPage);

                // Re-queries the previous and next commands, whose CanExecute reads HasPrevPage
                // and HasNextPage.
                this.RaiseCanExecuteChanged(this.PreviousPageCommand, this.NextPageCommand);
            }
        }

        public int DisplayPageCount
        {
            get => this._displayPageCount;
            private set
            {
                this._displayPageCount = value;
                this.DecidePageArray();

                this.OnPropertyChanged();
            }
        }

        public bool FoldPagesAfter
        {
            get => this._foldPagesAfter;
            set
            {
                this._foldPagesAfter = value;

                this.OnPropertyChanged();
            }
        }

        public bool FoldPagesFront
        {
            get => this._foldPagesFront;
            set
            {
                this._foldPagesFront = value;

                this.OnPropertyChanged();
            }
        }

        public bool HasItems => this.ItemsCount > 0;

        public bool HasNextPage
        {
            get
            {
                // Recomputed from CurrentPage and PageCount on every read.
                var hasNextPage = this.CurrentPage < this.PageCount;
                if (this._hasNextPage == hasNextPage)
                {
                    return hasNextPage;
                }

                this._hasNextPage = hasNextPage;
                return this._hasNextPage;

            }
        }

        public bool HasPrevPage
        {
            get
            {
                var hasPrevPage = this.CurrentPage > this.FirstPage;
                if (this._hasPrevPage == hasPrevPage)
                {
                    return this._hasPrevPage;
                }

                this._hasPrevPage = hasPrevPage;
                return this._hasPrevPage;
            }
        }

        public int ItemsCount
        {
            get => this._itemsCount;
            set
            {
                this._itemsCount = value;

                // Pages needed to hold the items: 61 items at capacity 30 give ceil(2.03) = 3, and
                // 0 items give 0 pages.
                this.PageCount = (int)Math.Ceiling(value * 1d / this.PageCapacity);

                this.OnPropertyChanged(() => this.HasItems);
            }
        }

        public int MaxDisplayPageCount
        {
            get => this._maxDisplayPageCount;
            set
            {
                this._maxDisplayPageCount = value;

                // This only shrinks the button count; a raised cap takes effect the next time
                // PageCount is set.
                if (this._maxDisplayPageCount < this.DisplayPageCount)
                {
                    this.DisplayPageCount = this._maxDisplayPageCount;
                }
            }
        }

        public ICommand NextPageCommand { get; private set; }

        public List<int> PageArray
        {
            get => this._pageArray;
            private set
            {
                this._pageArray = value;

                if (this._pageArray.Count > 0)
                {
                    // A gap before the window exists when its first page is above 2, so a window
                    // starting at 4 leaves out 2 and 3. A gap after it exists when last + 1 <
                    // PageCount, so a window ending at 8 of 10 pages leaves out page 9.
                    this.FoldPagesFront = this._pageArray.FirstOrDefault() - 1 > this.FirstPage;
                    this.FoldPagesAfter = this._pageArray.LastOrDefault() + 1 < this.PageCount;
                }
                else
                {
                    // The window is empty when there are two pages or fewer, so there is no gap to
                    // fold.
                    this.FoldPagesFront = this.FoldPagesAfter = false;
                }

                this.OnPropertyChanged();
            }
        }

        public int PageCapacity
        {
            get => this._pageCapacity;
            set
            {
                this._pageCapacity = value;

                this.PageCount = (int)Math.Ceiling(this.ItemsCount * 1d / value);

                this.OnPropertyChanged();
            }
        }

        public int PageCount
        {
            get => this.Model.PageCount;
            set
            {
                this.Model.PageCount = value;

                // Leaves out the first and last pages, then clamps to 0..MaxDisplayPageCount: 10
                // pages with a cap of 5 give 5 buttons, 4 pages give 2, and 1 page gives 0.
                var displayPageCount = this.PageCount - 2;
                this.DisplayPageCount = displayPageCount < this.MaxDisplayPageCount
                                            ? displayPageCount < 0 ? 0 : displayPageCount
                                            : this.MaxDisplayPageCount;

                this.OnPropertyChanged(() => this.ShowLastPage);
                this.OnPropertyChanged();
                this.OnPropertyChanged(() => this.HasNextPage);
                this.OnPropertyChanged(() => this.HasPrevPage);
                this.OnPropertyChanged(() => this.ShowPageJumper);

                this.RaiseCanExecuteChanged(this.PreviousPageCommand, this.NextPageCommand);
            }
        }

        public ICommand PreviousPageCommand { get; private set; }

        /// <summary>
        /// True only for two pages or more, since with one page the last page is page 1.
        /// </summary>
        public bool ShowLastPage => this.PageCount > this.FirstPage;

        /// <summary>
        /// A null predicate counts as showing the jumper.
        /// </summary>
        public bool ShowPageJumper => this.ShowGoToPageComponentsOnPageCount?.Invoke(this.PageCount) ?? true;

        public Func<int, bool> ShowGoToPageComponentsOnPageCount { get; set; } 

        public ICommand SwitchPageCommand { get; private set; }

        /// <summary>
        /// Builds DisplayPageCount consecutive pages around CurrentPage. The start is CurrentPage -
        /// DisplayPageCount / 2, clamped to at least 2 and at most PageCount - DisplayPageCount, so
        /// the window never holds page 1 or the last page. With 10 pages and 5 buttons, page 7
        /// gives 5..9, page 1 gives 2..6, and page 10 starts at 8, is clamped to 5 and gives 5..9.
        /// </summary>
        private void DecidePageArray()
        {
            var middle = this.CurrentPage - this.DisplayPageCount / 2;

            if (middle < 2)
            {
                middle = 2;
            }

            if (middle > this.PageCount - this.DisplayPageCount)
            {
                middle = this.PageCount - this.DisplayPageCount;
            }

            var pageArray = new List<int>();

            for (var i = 0; i < this.DisplayPageCount; i++)
            {
                pageArray.Add(i + middle);
            }

            this.PageArray = pageArray;
        }

        public override void OnInitialized()
        {
            // Starts on page 1 and builds the first window.
            this.CurrentPage = this.FirstPage;

            this.SwitchPageCommand = new DelegateCommand(parameter =>
            {
                var page = this.FirstPage;

                // A null, empty or blank parameter means page 1. Any other parameter goes through
                // Convert.ToInt32, which throws for non-numeric text, and the setter then clamps
                // the result.
                if (!string.IsNullOrWhiteSpace(parameter?.ToString()))
                {
                    page = Convert.ToInt32(parameter);
                }

                this.CurrentPage = page;

                // Pushes the clamped page to the control so its two-way CurrentPage binding sees
                // it.
                this.View.CurrentPage = this.CurrentPage;

            });

            // Enabled only while a previous page exists; the setter would clamp the step to page 1
            // anyway.
            this.PreviousPageCommand = new DelegateCommand(
                parameter =>
                    {
                        this.CurrentPage -= 1;
                        this.View.CurrentPage = this.CurrentPage;
                    },
                parameter => this.HasPrevPage);

            this.NextPageCommand = new DelegateCommand(
                parameter =>
                    {
                        this.CurrentPage += 1;
                        this.View.CurrentPage = this.CurrentPage;
                    },
                parameter => this.HasNextPage);

            // The buttons' bindings read the commands when Pager.xaml set this view model as their
            // data context, before they were made here, so they are told of them now.
            this.OnPropertyChanged(() => this.SwitchPageCommand);
            this.OnPropertyChanged(() => this.PreviousPageCommand);
            this.OnPropertyChanged(() => this.NextPageCommand);
        }
    }
}
