/*
 * Backs the serial connection panel over the shared driver store. Opening switches the store to
 * its serial driver, applies the chosen port and baud rate, and opens it; closing closes the
 * store. The store's ConnectionChanged and DriverChanged events keep IsConnected and
 * IsSerialDriverActive current, and each activation reloads the port list.
 */
using BMS.Logic.Interfaces;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BMS.ViewModels
{
    /// <summary>
    /// The connection panel: the serial port and baud rate to open, the open and close commands,
    /// and the connection state of the active driver. The port may be one the user types, since
    /// the port list misses pseudo-terminals.
    /// </summary>
    public class DriverStoreViewModel : LocalizedViewModel
    {
        private readonly ILogger logger;
        private readonly IDriverStore driverStore;
        private readonly IToasterHandler toasterHandler;

        private string selectedPort;
        /// <summary>
        /// 9600 baud until the user picks another rate from BaudRates.
        /// </summary>
        private int selectedBaudRate = 9600;
        private bool isConnected;
        private string selectedDeviceId;

        public DriverStoreViewModel(ILogger<DriverStoreViewModel> logger, IResourceManager resourceManager, IDriverStore driverStore, IToasterHandler toasterHandler)
            : base(resourceManager)
        {
            this.logger = logger;
            this.driverStore = driverStore;
            this.toasterHandler = toasterHandler;
            // The store's events update the bound state here, so a connection opened or dropped
            // elsewhere also shows on this panel.
            driverStore.ConnectionChanged += (sender, e) => IsConnected = e.IsConnected;
            driverStore.DriverChanged += (sender, e) => RaisePropertyChanged(nameof(IsSerialDriverActive));
            // Open needs a closed store and a port; since SelectedPort raises CanExecuteChanged,
            // typing a port enables it.
            OpenCommand = new DelegateCommand(OpenExecute, () => !driverStore.IsOpen() && !string.IsNullOrEmpty(SelectedPort));
            CloseCommand = new DelegateCommand(CloseExecute, () => driverStore.IsOpen());
        }

        public ObservableCollection<string> PortNames { get; } = new ObservableCollection<string>();

        public IList<int> BaudRates { get; } = new[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        public string SelectedPort { get => selectedPort; set => SetProperty(ref selectedPort, value, OpenCommand.RaiseCanExecuteChanged); }

        public int SelectedBaudRate { get => selectedBaudRate; set => SetProperty(ref selectedBaudRate, value); }

        /// <summary>
        /// The remote device chosen on the remote-control screen.
        /// </summary>
        public string SelectedDeviceId { get => selectedDeviceId; set => SetProperty(ref selectedDeviceId, value); }

        public bool IsConnected
        {
            get => isConnected;
            // The private setter is reached only through ConnectionChanged, and a change
            // re-evaluates both commands and the combined flag below.
            private set => SetProperty(ref isConnected, value, () =>
            {
                CommandsRaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(IsSerialDriverActiveAndOpen));
            });
        }

        public bool IsSerialDriverActive => driverStore.IsSerialDriverActive;

        public bool IsSerialDriverActiveAndOpen => driverStore.IsSerialDriverActive && driverStore.IsOpen();

        public DelegateCommand OpenCommand { get; }

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// Passes straight through to the driver store's ChangeTo.
        /// </summary>
        public T ChangeTo<T>() where T : IDriver => driverStore.ChangeTo<T>();

        private void CommandsRaiseCanExecuteChanged()
        {
            OpenCommand.RaiseCanExecuteChanged();
            CloseCommand.RaiseCanExecuteChanged();
        }

        private void OpenExecute()
        {
            try
            {
                var serialDriver = driverStore.ChangeTo<ISerialDriver>();
                serialDriver.Port = SelectedPort;
                serialDriver.BaudRate = SelectedBaudRate;
                driverStore.Open();
            }
            catch (Exception e)
            {
                logger.LogError(e.ToString());
                toasterHandler.Show(GetResourceSafe("Connect error"), e.Message, ToastTypes.Error);
            }
            // Runs after a failure too, so the commands reflect whatever state the store was left
            // in.
            CommandsRaiseCanExecuteChanged();
        }

        private void CloseExecute()
        {
            driverStore.Close();
            CommandsRaiseCanExecuteChanged();
        }

        protected override void OnActivatedCore()
        {
            var names = driverStore.SerialDriver.GetPortNames().ToList();
            PortNames.Clear();
            names.ForEach(PortNames.Add);
            // A port already chosen or typed is kept even when it is not in the new list. Only a
            // null port takes the first listed name, and it stays null when no ports are found.
            SelectedPort ??= names.FirstOrDefault();
        }
    }
}
