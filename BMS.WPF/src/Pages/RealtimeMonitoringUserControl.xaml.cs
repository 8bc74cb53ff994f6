/*
 * Code-behind that only loads the XAML through InitializeComponent. It adds no members beyond its
 * constructor.
 */
using BMS.MVVM.Interfaces;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Interaction logic for RealtimeMonitoringUserControl.xaml
    /// </summary>
    public partial class RealtimeMonitoringUserControl :IRealtimeMonitoringView
    {
        #region Constructors

        public RealtimeMonitoringUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

    }
}
