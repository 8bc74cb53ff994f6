/*
 * Code-behind that only loads the XAML through InitializeComponent and declares no members of its
 * own.
 */
using BMS.MVVM.Interfaces;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Interaction logic for ParameterSettingsUserControl.xaml
    /// </summary>
    public partial class ParameterSettingsUserControl : IParameterSettingsView
    {
        public ParameterSettingsUserControl()
        {
            InitializeComponent();
        }
    }
}
