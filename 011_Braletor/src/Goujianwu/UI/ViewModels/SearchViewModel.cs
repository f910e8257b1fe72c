using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// One group of search results, shown through a filtered and sorted view of the contents.
    /// </summary>
    public class SearchViewModel: ObservableObject
    {
        public SearchViewModel(
            IEnumerable<SearchableContentViewModel> contents, 
            string title,
            string sourceName)
        {
            SourceName = sourceName;
            Title = title;
            var source = new CollectionViewSource { Source = contents };
            Contents = source.View;
                    Contents.Filter = o =>
                    {
                        var content = o as SearchableContentViewModel;
                        // A blank source name means no filtering by source, so every result in the
                        // collection is shown.
                        return content != null && (string.IsNullOrWhiteSpace(sourceName) ||
                                                   content.Source == sourceName);
                    };
                    // The highest Sort value comes first; results with a null Sort are ordered by
                    // the view's default comparison.
                    Contents.SortDescriptions.Add(new SortDescription("Sort", ListSortDirection.Descending));
        }
        public ICollectionView Contents { get; }
        public string SourceName { get; }
        public string Title { get; }
    }
}
