/*
 * Presents one source's share of a shared result list. The items are wrapped in a collection view
 * that keeps only those whose source matches the given name and orders them by their Sort
 * property, highest first.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.ViewModels
{
    public class SearchViewModel: ObservableObject
    {
        public SearchViewModel(
            IEnumerable<object> contents, 
            string title,
            string sourceName)
        {
            SourceName = sourceName;
            Title = title;
            var source = new CollectionViewSource { Source = contents };
            Contents = source.View;
                    Contents.Filter = o =>
                    {
                        // The results and the feedback card (a searchable content) are shown in the group of their source.
                        var itemSource = (o as SearchableContentViewModel)?.Source ?? (o as ISearchableContent)?.Source;
                        // Items without a source are hidden, and a blank source name admits any
                        // item that has a source.
                        return itemSource != null && (string.IsNullOrWhiteSpace(sourceName) ||
                                                   itemSource == sourceName);
                    };
                    Contents.SortDescriptions.Add(new SortDescription("Sort", ListSortDirection.Descending));
        }
        public ICollectionView Contents { get; }
        public string SourceName { get; }
        public string Title { get; }
    }
}
