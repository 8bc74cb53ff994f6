/*
 * Code-behind that fills the page's DataGrid with columns described by the view model. The columns
 * are rebuilt through DataGridHelper each time a view model is assigned.
 */
using BMS.MVVM.Interfaces;
using BMS.WPF.Controls;

namespace BMS.WPF.Pages
{
    /// <summary>
    /// Interaction logic for MemoryInfoUserControl.xaml
    /// </summary>
    public partial class MemoryInfoUserControl : IMemoryInfoView
    {
        #region Fields

        private readonly DataGridHelper dataGridHelper;

        #endregion Fields

        #region Constructors

        public MemoryInfoUserControl()
        {
            InitializeComponent();
            dataGridHelper =  new DataGridHelper(DataGrid);

        }
        #endregion Constructors
        public override void SetViewModel(ViewModels.IViewModel viewModel)
        {
            base.SetViewModel(viewModel);
            // The new ViewModel must be stored by the base call first, because RefreshColumns
            // reads it.
            RefreshColumns();
        }

        public void RefreshColumns()
        {
            // If the view model is not an IMemoryInfoViewModel, null is passed and the grid ends
            // up with no columns.
            dataGridHelper.RefreshColumns((ViewModel as IMemoryInfoViewModel)?.Columns);
        }

    }
}
