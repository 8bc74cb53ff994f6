/*
 * System-configuration view model; it adds no members to IViewModel.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface ISystemConfigViewModel : IViewModel
    {
    }
}
