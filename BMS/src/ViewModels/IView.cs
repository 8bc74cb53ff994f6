/*
 * A view holds its view model, accepts a new one and can refresh itself.
 */
namespace BMS.ViewModels
{
    public interface IView
    {
        IViewModel ViewModel { get; }
        void SetViewModel(IViewModel viewModel);
        void RefreshView();
    }
}
