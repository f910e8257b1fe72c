using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;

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

        public IntegrateSearchViewModel()
        {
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

        public SearchViewModel[] SearchResults { get; }

        private ObservableCollection<SearchableContentViewModel> Contents { get; } = new ObservableCollection<SearchableContentViewModel>();

        private IContentSearchEngine Engine => _engine ?? (_engine = Container.GetService<IContentSearchEngine>());

        /// <summary>
        /// Stops the search running, clears the results and searches the keyword; each batch of results is
        /// added as it comes. A blank keyword only clears.
        /// </summary>
        public async Task Search()
        {
            try
            {
                await Engine.Stop();
                TryInvoke(() => Contents.Clear());
                if (string.IsNullOrWhiteSpace(InputtingKeyword))
                {
                    return;
                }

                await RunWithLoading(() => Engine.Search(new ContentSearchOptions(InputtingKeyword.Trim()), contents => TryInvoke(() =>
                {
                    foreach (var content in contents)
                    {
                        Contents.Add(new SearchableContentViewModel(content));
                    }
                })));
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
