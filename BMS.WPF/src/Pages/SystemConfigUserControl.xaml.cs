using BMS.MVVM.Interfaces;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Interaction logic for SystemConfigUserControl.xaml
    /// </summary>
    public partial class SystemConfigUserControl : ISystemConfigView
    {
        public SystemConfigUserControl()
        {
            // This page adds no code beyond loading its XAML.
            InitializeComponent();
        }
    }
}
