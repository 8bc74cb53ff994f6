using System.Windows.Controls;
using BMS.ViewModels;

namespace BMS.WPF.Controls
{
    /// <summary>
    /// Root of the page views: binds the page to its view model.
    /// </summary>
    public class UserControlBase : UserControl, IView
    {
        public IViewModel ViewModel { get; private set; }

        public virtual void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
            viewModel.SetView(this);
            DataContext = viewModel;
        }

        public void RefreshView()
        {
            // Clearing first forces every binding to re-evaluate, as MainWindow does.
            DataContext = null;
            DataContext = ViewModel;
        }
    }
}
