/*
 * Device-registration view that only loads its XAML; App registers it as a singleton under
 * IDeviceRegistrationView.
 */
using BMS.MVVM.Interfaces;
using BMS.WPF.Controls;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Logique d'interaction pour DeviceRegistrationUserControl.xaml
    /// </summary>
    public partial class DeviceRegistrationUserControl : UserControlBase, IDeviceRegistrationView
    {
        public DeviceRegistrationUserControl()
        {
            this.InitializeComponent();
        }
    }
}
