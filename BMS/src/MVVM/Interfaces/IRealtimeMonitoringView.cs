/*
 * Realtime-monitoring view; it adds no members to IView.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IRealtimeMonitoringView : IView
    {
    }
}
