/*
 * View model that notifies property changes, is disposable, holds its view, receives activation
 * and deactivation calls, and refreshes.
 */
using System;
using System.ComponentModel;

namespace BMS.ViewModels
{
    public interface IViewModel : INotifyPropertyChanged, IDisposable
    {
        IView View { get; }
        void SetView(IView view);
        void OnActivated();
        void OnDeactivated();
        void Refresh();
    }
}
