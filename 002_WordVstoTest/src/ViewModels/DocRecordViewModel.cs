/*
 * Exposes a list of record models to a view and derives two opposite visibilities from whether the
 * list holds any items, so an empty-state element and the item list show in turn. The collection
 * is created once and subscribed in the constructor, and each add, remove or reset raises
 * notifications for both visibilities so bound elements re-read them.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace WordVstoTest.ViewModels
{
    public class DocRecordViewModel : NotifyPropertyObject
    {
        private ObservableCollection<RecordModel> _recordModeItems;
        private Visibility _noneVisible;
        private Visibility _itemsVisible;

        public DocRecordViewModel()
        {
            _recordModeItems = new ObservableCollection<RecordModel>();
            _recordModeItems.CollectionChanged += _recordModeItems_CollectionChanged;
        }

        /// <summary>
        /// Raises both names on every change, since either visibility can flip when the count
        /// crosses zero.
        /// </summary>
        private void _recordModeItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnpropertyChanged("NoneVisible");
            OnpropertyChanged("ItemsVisible");
        }

        public ObservableCollection<RecordModel> RecordModelItems
        {
            get
            {
                return _recordModeItems;
            }
        }

        public Visibility NoneVisible
        {
            get
            {
                if (_recordModeItems.Count > 0)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }            
        }

        public Visibility ItemsVisible
        {
            get
            {
                if (_recordModeItems.Count > 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
    }
}
