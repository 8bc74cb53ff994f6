/*
 * Base view model with an attached view, activation hooks, refresh and disposal. OnActivated and
 * OnDeactivated write a trace line and call the overridable core hooks. Refresh forwards to the
 * view if one is set. Disposal follows the Dispose(bool) pattern.
 */
using System;
using System.Diagnostics;
using BMS.MVVM.ViewModels;

namespace BMS.ViewModels
{
    public class ViewModelBase : NotifyPropertyChangedBase, IViewModel
    {
        public IView View { get; private set; }

        public void Dispose()
        {
            // OnDispose runs only on explicit disposal, never from the finalizer, and runs before
            // Dispose(true).
            OnDispose();
            Dispose(true);
            // Suppressing finalization after an explicit Dispose stops the finalizer from calling
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose()
        {

        }

        public virtual void SetView(IView view)
        {
            View = view;
        }

        public void OnActivated()
        {
            Trace.WriteLine("OnActivated - " + GetType().Name);
            OnActivatedCore();
        }

        public void OnDeactivated()
        {
            Trace.WriteLine("OnDeactivated - " + GetType().Name);
            OnDeactivatedCore();
        }

        public virtual void Refresh()
        {
            // Does nothing until SetView has supplied a view.
            View?.RefreshView();
        }

        protected virtual void OnActivatedCore()
        {

        }

        protected virtual void OnDeactivatedCore()
        {

        }

        ~ViewModelBase()
        {
            // Runs only if Dispose was never called; disposing is false, so overrides should
            // release only unmanaged state on this path.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

    }
}
