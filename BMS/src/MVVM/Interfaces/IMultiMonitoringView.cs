/*
 * Multi-monitoring view whose column layout can be rebuilt on request.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IMultiMonitoringView : IView
    {
        void RefreshColumns();
    }
}
