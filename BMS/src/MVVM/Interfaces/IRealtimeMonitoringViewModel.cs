/*
 * Real-time monitoring view model exposing a device byte address and product info text.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface IRealtimeMonitoringViewModel : IViewModel
    {
        byte Address { get; }
        string BMSProductInfo { get; }
    }
}
