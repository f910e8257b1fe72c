using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.CardData;

namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// The search over all sources (the integration search engine): the results of one search are kept in
    /// one list, shown in one group per source (public library, private cloud, local favourites, project).
    /// </summary>
    public class IntegrateSearchViewModel : BaseViewModel
    {
        private IContentSearchEngine _engine;
        private string _inputtingKeyword;
        private int _searches;

        public IntegrateSearchViewModel()
        {
            SearchCommand = new DelegateCommand(async parameter => await Search());
            SearchResults = new[]
            {
                new SearchViewModel(Contents, "公共构件库", "public"),
                new SearchViewModel(Contents, "我的云盘", "private"),
                new SearchViewModel(Contents, "本地磁盘构件", "favorite"),
                new SearchViewModel(Contents, "项目已载入构件", "project"),
            };
        }

        public string InputtingKeyword
        {
            get => _inputtingKeyword;
            set
            {
                _inputtingKeyword = value;
                OnPropertyChanged();
            }
        }

        public override string Name { get; } = "IntegrateSearch";

        public bool SearchFromRibbon { get; set; }

        public ICommand SearchCommand { get; }

        public SearchViewModel[] SearchResults { get; }

        private ObservableCollection<object> Contents { get; } = new ObservableCollection<object>();

        private IContentSearchEngine Engine => _engine ?? (_engine = Container.GetService<IContentSearchEngine>());

        /// <summary>
        /// Stops the search running, clears the results and searches the keyword; each batch of results is
        /// added as it comes, and the feedback card after them. A blank keyword only clears.
        /// </summary>
        public async Task Search()
        {
            try
            {
                var search = ++_searches;
                await Engine.Stop();
                TryInvoke(() => Contents.Clear());
                if (string.IsNullOrWhiteSpace(InputtingKeyword))
                {
                    return;
                }

                var keyword = InputtingKeyword.Trim();
                await RunWithLoading(() => Engine.Search(new ContentSearchOptions(keyword),
                    contents => Add(search, contents?.Select(content => new SearchableContentViewModel(content)))));
                // The card has no Sort, so it is shown last among the public library's results.
                Add(search, new[] { new SearchableFeedbackCardData { Source = "public", FeedBackParameters = { Title = keyword } } });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// Adds the items of a search if it is still the current one (the engines go on after Stop, so a batch
        /// can come after a later search began); an engine that finds nothing commits null.
        /// </summary>
        private void Add(int search, IEnumerable<object> items) => TryInvoke(() =>
        {
            if (search != _searches || items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                Contents.Add(item);
            }
        });
    }
}
