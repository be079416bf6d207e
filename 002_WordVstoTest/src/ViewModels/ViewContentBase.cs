/*
 * Base for view models that take part in page switching. It raises property-change notifications
 * through Globals.Dispatcher, and forwards both the current page key and view-change requests to
 * the parent IPageChange given to the constructor.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WordVstoTest.Commands;

namespace WordVstoTest.ViewModels
{
    public class ViewContentBase : IPageChange, INotifyPropertyChanged
    {
        protected IPageChange _parent;
        public string CurrentKey => _parent.CurrentKey;
        public ViewContentBase(IPageChange parent)
        {
            _parent = parent;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument. The event is raised inside Dispatcher.Invoke, and only when it has
        /// subscribers.
        /// </summary>
        public void OnpropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                Globals.Dispatcher.Invoke(() =>
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                });
            }
        }

        protected RelayCommand<string> _changeViewCommand;
        public RelayCommand<string> ChangeViewCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                if (_changeViewCommand == null)
                {
                    _changeViewCommand = new RelayCommand<string>((name) =>
                    {
                        ChangeToView(name);
                    });
                }
                return _changeViewCommand;
            }
        }
        public void ChangeToView(string stringKey)
        {
            // Without a parent the request is ignored.
            if (_parent != null)
            {
                _parent.ChangeToView(stringKey);
            }
        }
    }
}
