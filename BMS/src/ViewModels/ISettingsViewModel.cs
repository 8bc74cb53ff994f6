/*
 * Settings page that reads and writes through a battery service at a device address, and supports
 * Clear and Default.
 */
using BMS.Logic.Interfaces;

namespace BMS.ViewModels
{
    interface ISettingsViewModel
    {
        void Read(IBatteryService batteryService, byte address);
        void Write(IBatteryService batteryService, byte address);
        void Clear();
        void Default();
    }
}
