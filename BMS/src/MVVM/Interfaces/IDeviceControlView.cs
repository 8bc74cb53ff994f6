/*
 * Lets a device control view display a given view model.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IDeviceControlView : IView
    {
        void ShowView(IViewModel viewModel);
    }
}
