/*
 * Observable list of FamilyData that also tracks a Current item and raises PropertyChanged for it,
 * so bindings can follow both the list and the selection. While Current is empty, the first item
 * added becomes Current automatically.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Braletor.RalreNix.Entities;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.RalreNix.Recent
{
    internal class FamilyDataCollection : ObservableCollection<FamilyData>
    {
        private FamilyData _current;
        public FamilyData Current
        {
            get
            {
                return _current;
            }
            set
            {
                // The notification is raised even when the value is unchanged.
                _current = value;
                NotifyPropertyChanged("Current");
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // The base call runs first, so collection listeners see the new items before
                // Current moves.
                base.OnCollectionChanged(e);
                // Only an empty Current is filled. Adding A then B leaves Current at A, and
                // removing the current item does not clear it.
                if ((Current == null) && (e.NewItems != null) && (e.NewItems.Count > 0))
                {
                    Current = (FamilyData)e.NewItems[0];
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions, including those from change subscribers, go to the Error extension
                // instead of propagating.
                this.Error(ex);
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
