/*
 * Software update view whose column layout can be rebuilt on request.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IDeviceSoftwareUpdateView : IView
    {
        void RefreshColumns();
    }
}
