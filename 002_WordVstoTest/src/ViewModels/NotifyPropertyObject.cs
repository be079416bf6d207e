/*
 * Base view model that raises property change notifications on the global dispatcher and has an
 * empty virtual Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WordVstoTest.ViewModels
{
    public class NotifyPropertyObject : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Dispose()
        {
            
        }

        public void OnpropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                // Invoke blocks the caller until the handlers run on the dispatcher thread.
                Globals.Dispatcher.Invoke(() =>
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
                });
            }
        }
    }
}
