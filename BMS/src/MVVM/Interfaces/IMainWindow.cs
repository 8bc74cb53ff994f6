/*
 * Main window that shows a view model, opens modal views by view type and sets their dialog
 * result, exposes a rectangle, and reapplies localization for a culture name.
 */
using BMS.ViewModels;
using System.Drawing;

namespace BMS.MVVM.Interfaces
{
    public interface IMainWindow : IView
    {
        void ShowView(IViewModel viewModel);
        bool ShowModal<TView>(IViewModel viewModel) where TView : IView;
        void SetModalDialogResult<TView>(bool dialogResult) where TView : IView;
        Rectangle Rectangle { get; }
        void RefreshLocalization(string cultureName);
    }
}
