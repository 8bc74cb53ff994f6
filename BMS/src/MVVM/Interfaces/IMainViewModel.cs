/*
 * Main view model that is set up, opens modal views by view type, sets their dialog result and
 * exposes a rectangle.
 */
using BMS.ViewModels;
using System.Drawing;

namespace BMS.MVVM.Interfaces
{
    public interface IMainViewModel : IViewModel
    {
        void Setup();
        bool ShowModal<TView>(IViewModel viewModel) where TView : IView;
        void SetModalDialogResult<TView>(bool dialogResult) where TView : IView;
        Rectangle Rectangle { get; }
    }
}
