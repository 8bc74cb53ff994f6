/*
 * Runs a live battery-monitoring screen. When the driver store reports a connection, a background
 * loop polls the battery service every SelectedIntervall seconds for software version, product
 * info, pack count, analog values and alarms, and caches them in one PackInformationModel per
 * BatteryPack. SelectedPack decides whether one pack or all packs are queried, while ChoosedPack
 * picks which cached model is exposed as SelectedPackData. The switch commands run control calls
 * on a background task and report the outcome as toasts; they are enabled only while the store is
 * open. CommValue and CommError show how far each polling cycle has got.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;

namespace BMS.ViewModels
{
    internal class RealtimeMonitoringViewModel : LocalizedViewModel, IRealtimeMonitoringViewModel
    {
        #region Constructor

        private readonly ILogger logger;
        private readonly IDriverStore driverStore;
        private readonly IBatteryService batteryService;
        private readonly IMultiMonitoringViewModel multiMonitoringViewModel;
        private readonly IToasterHandler toasterHandler;

        public RealtimeMonitoringViewModel(
            ILogger<RealtimeMonitoringViewModel> logger,
            IResourceManager resourceManager,
            DriverStoreViewModel driverStoreViewModel,
            IDriverStore driverStore,
            IBatteryService batteryService,
            IMultiMonitoringViewModel multiMonitoringViewModel,
            IToasterHandler toasterHandler)
            : base(resourceManager)
        {
            this.logger = logger;
            DriverStoreViewModel = driverStoreViewModel;
            this.driverStore = driverStore;
            // This handler is what starts and stops polling, so without this subscription no data
            // is ever queried.
            this.driverStore.ConnectionChanged += Driver_ConnectionChanged;
            this.batteryService = batteryService;
            this.multiMonitoringViewModel = multiMonitoringViewModel;
            this.toasterHandler = toasterHandler;

            packInformations = new Dictionary<BatteryPack, PackInformationModel>();
            // Every enum value gets a model, PACKALL included, so any pack key that maps to a
            // defined member finds an entry.
            foreach (BatteryPack item in Enum.GetValues(typeof(BatteryPack)).Cast<BatteryPack>())
            {
                packInformations.Add(item, new PackInformationModel());
            }

            // These are interval choices of 1 to 5, used as seconds by the polling loop's
            // Task.Delay.
            Intervalls = new ObservableCollection<int>(Enumerable.Range(1, 5));
            SelectedIntervall = 1;
            Packs = new ObservableCollection<BatteryPack>(Enum.GetValues(typeof(BatteryPack)).Cast<BatteryPack>());
            SelectedPack = BatteryPack.PACK1;
            Address = 0x01;

            // Each polling cycle overwrites this with 5, one count per query step in QueryDatas.
            CommMaxValue = 100;

            PackChooseCommand = new DelegateCommand<BatteryPack>(PackChooseExecute);
            // CanExecute is checked against the live connection and is re-evaluated when
            // Driver_ConnectionChanged raises RaiseCanExecuteChanged.
            SwitchChargingCommand = new DelegateCommand(ChargingExecute, () => driverStore.IsOpen());
            SwitchDischargingCommand = new DelegateCommand(DischargingExecute, () => driverStore.IsOpen());
            SwitchAudioAlarmCommand = new DelegateCommand(AudioAlarmExecute, () => driverStore.IsOpen());
            SwitchLightAlarmCommand = new DelegateCommand(LightAlarmExecute, () => driverStore.IsOpen());
            SwitchLimitCommand = new DelegateCommand(LimitExecute, () => driverStore.IsOpen());
            ShutdownCommand = new DelegateCommand(ShutdownExecute, () => driverStore.IsOpen());
        }

        /// <summary>
        /// On connect, any previous polling loop is cancelled and given up to one second to end
        /// before a new loop starts with a fresh token. On disconnect the loop is only cancelled.
        /// </summary>
        private void Driver_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            logger.LogDebug($"Connection changed: {e.IsConnected}");

            if (e.IsConnected)
            {
                cancellationTokenSource?.Cancel();

                // A task that is already in the Canceled state is not waited on, because Wait
                // would throw for it.
                if (queryStateTask?.Status != TaskStatus.Canceled)
                {
                    queryStateTask?.Wait(TimeSpan.FromSeconds(1));
                }

                cancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancelToken = cancellationTokenSource.Token;
                // SelectedIntervall is read again on every pass, so a change takes effect after
                // the current delay. A cancel during Task.Delay throws and ends the task as
                // canceled, so "QueryTask ended" is logged only when cancellation is seen at the
                // loop check.
                queryStateTask = Task.Run(async () =>
                {
                    logger.LogDebug("QueryTask started");
                    while (!cancelToken.IsCancellationRequested)
                    {
                        QueryDatas();
                        await Task.Delay(TimeSpan.FromSeconds(SelectedIntervall), cancelToken);
                    }
                    logger.LogDebug("QueryTask ended");
                }, cancelToken);
            }
            else
            {
                cancellationTokenSource?.Cancel();
            }

            // Connection state decides whether each command can run, so all of them are told to
            // re-query CanExecute.
            SwitchChargingCommand.RaiseCanExecuteChanged();
            SwitchDischargingCommand.RaiseCanExecuteChanged();
            SwitchAudioAlarmCommand.RaiseCanExecuteChanged();
            SwitchLightAlarmCommand.RaiseCanExecuteChanged();
            SwitchLimitCommand.RaiseCanExecuteChanged();
            ShutdownCommand.RaiseCanExecuteChanged();
        }

        protected override void OnActivatedCore()
        {
            base.OnActivatedCore();

            // Activation is forwarded after the base runs and deactivation before it, so the child
            // view model's lifetime nests inside this one's.
            DriverStoreViewModel.OnActivated();
        }

        protected override void OnDeactivatedCore()
        {
            DriverStoreViewModel.OnDeactivated();

            base.OnDeactivatedCore();
        }

        #endregion

        #region Properties

        public DriverStoreViewModel DriverStoreViewModel { get; }

        public DelegateCommand<BatteryPack> PackChooseCommand { get; }
        public DelegateCommand SwitchChargingCommand { get; }
        public DelegateCommand SwitchDischargingCommand { get; }
        public DelegateCommand SwitchAudioAlarmCommand { get; }
        public DelegateCommand SwitchLightAlarmCommand { get; }
        public DelegateCommand SwitchLimitCommand { get; }
        public DelegateCommand ShutdownCommand { get; }

        public IList<int> Intervalls { get; }
        public IList<BatteryPack> Packs { get; }

        public byte Address
        {
            get => address;
            set => SetProperty(ref address, value);
        }

        public int SelectedIntervall
        {
            get => selectedIntervall;
            set => SetProperty(ref selectedIntervall, value);
        }

        public BatteryPack SelectedPack
        {
            get => selectedPack;
            set => SetProperty(ref selectedPack, value, SelectedPackChanged);
        }

        /// <summary>
        /// This names the pack whose cached model is displayed; setting it swaps SelectedPackData
        /// to that dictionary entry.
        /// </summary>
        public BatteryPack ChoosedPack
        {
            get => choosedPack;
            set => SetProperty(ref choosedPack, value, () => SelectedPackData = packInformations[choosedPack]);
        }

        public byte PackNumber
        {
            get => packNumber;
            set => SetProperty(ref packNumber, value);
        }

        public PackInformationModel SelectedPackData
        {
            get => selectedPackData;
            set => SetProperty(ref selectedPackData, value);
        }

        public string SoftwareVersion
        {
            get => softwareVersion;
            set => SetProperty(ref softwareVersion, value);
        }

        public string PackProductInfo
        {
            get => packProductInfo;
            set => SetProperty(ref packProductInfo, value);
        }
        
        public string BMSProductInfo
        {
            get => bmsProductInfo;
            set => SetProperty(ref bmsProductInfo, value);
        }

        public bool AutoDisplay
        {
            get => autoDisplay;
            set => SetProperty(ref autoDisplay, value);
        }

        public bool CommError
        {
            get => commError;
            set => SetProperty(ref commError, value);
        }

        public int CommValue
        {
            get => commValue;
            set => SetProperty(ref commValue, value);
        }

        public int CommMaxValue
        {
            get => commMaxValue;
            set => SetProperty(ref commMaxValue, value);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each query step calls this once. After a full cycle CommValue is 5 whatever failed, and
        /// CommError holds only the result of the last step, the alarm query.
        /// </summary>
        private void CommStatus(bool isError)
        {
            CommError = isError;
            CommValue++;
        }

        /// <summary>
        /// The five steps each have their own try, so one failed request is logged and counted but
        /// does not stop the remaining steps.
        /// </summary>
        private void QueryDatas()
        {
            CommValue = 0;
            CommMaxValue = 5;
            try
            {
                string software= batteryService.GetSoftwareVersionInformation(Address).Value;
                // The version text is cut at the first NUL character, keeping only what comes
                // before it.
                SoftwareVersion = software.Split(Convert.ToChar(0)).FirstOrDefault();
                CommStatus(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                CommStatus(true);
            }
            
            try
            {
                // Product info is split on spaces with empty entries dropped. The first token is
                // the BMS info and the last is the pack info, so a single token fills both, and no
                // tokens leaves both null.
                string[] productInformations = batteryService.GetProductInformation(Address).Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                BMSProductInfo = productInformations.FirstOrDefault();
                PackProductInfo = productInformations.LastOrDefault();
                CommStatus(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                CommStatus(true);
            }
            
            try
            {
                PackNumber = batteryService.GetNumberOfPacks(Address).PackNumber;
                CommStatus(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                CommStatus(true);
            }

            // This collects the packs refreshed in this cycle for AutoDisplay. A set is used
            // because the analog and alarm steps add the same packs.
            HashSet<BatteryPack> updatedPacks = new();

            try
            {
                PackAnalogQuantityResponse packAnalogQuantityResponse = batteryService.GetPackAnalogQuantity(Address, SelectedPack);
                // For a single pack, the first entry of the response is stored under choosedPack,
                // which SelectedPackChanged keeps equal to SelectedPack. For example, SelectedPack
                // PACK3 stores the data under PACK3.
                if (SelectedPack != BatteryPack.PACKALL)
                {
                    packInformations[choosedPack].RefreshData(packAnalogQuantityResponse.Packs.First().Value);
                    updatedPacks.Add(choosedPack);
                }
                else
                {
                    foreach (KeyValuePair<byte, PackAnalogQuantityPack> pack in packAnalogQuantityResponse.Packs)
                    {
                        // Each response key byte is cast to the enum. A key with no dictionary
                        // entry throws, which skips the rest of this step and marks it as a comm
                        // error.
                        BatteryPack batteryPack = (BatteryPack)pack.Key;
                        packInformations[batteryPack].RefreshData(pack.Value);
                        updatedPacks.Add(batteryPack);
                    }
                }

                CommStatus(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                CommStatus(true);
            }

            try
            {
                PackAlarmResponse packAlarmResponse = batteryService.GetPackAlarm(Address, SelectedPack);
                if (SelectedPack != BatteryPack.PACKALL)
                {
                    packInformations[choosedPack].RefreshAlarmData(packAlarmResponse.Packs.First().Value);
                    updatedPacks.Add(choosedPack);
                }
                else
                {
                    foreach (KeyValuePair<byte, PackAlarmInformation> pack in packAlarmResponse.Packs)
                    {
                        BatteryPack batteryPack = (BatteryPack)pack.Key;
                        packInformations[batteryPack].RefreshAlarmData(pack.Value);
                        updatedPacks.Add(batteryPack);
                    }
                }

                CommStatus(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
                CommStatus(true);
            }

            // The explicit notification makes bindings re-read the model even when the same
            // instance is assigned again after its contents were refreshed.
            SelectedPackData = packInformations[choosedPack];
            RaisePropertyChanged(nameof(SelectedPackData));
            if (AutoDisplay)
            {
                // A Copy() of each refreshed model is added, not the live cached instance.
                foreach (var packInfo in updatedPacks)
                {
                    multiMonitoringViewModel.Add(packInformations[packInfo].Copy());
                }
            }
        }

        private void SelectedPackChanged()
        {
            // In PACKALL mode PACK1 is shown by default, since every pack is refreshed anyway.
            if (SelectedPack == BatteryPack.PACKALL)
            {
                ChoosedPack = BatteryPack.PACK1;
            }
            else
            {
                ChoosedPack = SelectedPack;
            }
        }

        /// <summary>
        /// In PACKALL mode this only changes which cached pack is displayed. Otherwise it also
        /// changes SelectedPack, so the next poll queries that pack.
        /// </summary>
        private void PackChooseExecute(BatteryPack pack)
        {
            ChoosedPack = pack;
            if (SelectedPack == BatteryPack.PACKALL)
            {
                return;
            }

            SelectedPack = pack;
        }

        /// <summary>
        /// The action runs on the thread pool without being awaited. Success and failure are both
        /// reported as a toast titled "commandName method", and exceptions are logged rather than
        /// rethrown.
        /// </summary>
        private void MethodExecute(string commandName, string method, Action action)
        {
            Task.Run(() =>
            {
                try
                {
                    action.Invoke();
                    toasterHandler.Show($"{commandName} {method}", GetResourceSafe("Operation success"), ToastTypes.Success, false);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex.ToString());
                    toasterHandler.Show($"{commandName} {method} {GetResourceSafe("error")}", ex.Message, ToastTypes.Error, false);
                }
            });
        }

        private void ChargingExecute()
        {
            MethodExecute(GetResourceSafe("CHG Circuit"), GetResourceSafe("set"), () =>
            {
                // This sends the inverse of the currently displayed charge state, so it relies on
                // SelectedPackData having been refreshed by polling.
                batteryService.ChargeMOSFETControl(Address, !SelectedPackData.ChargingOn);
            });
        }

        private void DischargingExecute()
        {
            MethodExecute(GetResourceSafe("DSG Circuit"), GetResourceSafe("set"), () =>
            {
                batteryService.DischargeMOSFETControl(Address, !SelectedPackData.DischargingOn);
            });
        }

        private void AudioAlarmExecute()
        {
            MethodExecute(GetResourceSafe("Sound alarm"), GetResourceSafe("set"), () =>
            {
                // The command follows the current AudioAlarmOn value directly: enable when it is
                // true, disable when it is false.
                batteryService.ControlCommand(Address, SelectedPackData.AudioAlarmOn ? BatteryCommand.ENABLE_BUZZER_ALARM_FUNCTION : BatteryCommand.DISABLE_BUZZER_ALARM_FUNCTION);
            });
        }

        private void LightAlarmExecute()
        {
            MethodExecute(GetResourceSafe("Led alarm"), GetResourceSafe("set"), () =>
            {
                batteryService.ControlCommand(Address, SelectedPackData.LightAlarmOn ? BatteryCommand.ENABLE_LED_ALARM : BatteryCommand.DISABLE_LED_ALARM);
            });
        }

        private void LimitExecute()
        {
            MethodExecute(GetResourceSafe("CHG limiter"), GetResourceSafe("set"), () =>
            {
                batteryService.ControlCommand(Address, SelectedPackData.LimitOn ? BatteryCommand.ENABLE_CURRENT_LIMITING_FUNCTION : BatteryCommand.DISABLE_CURRENT_LIMITING_FUNCTION);
            });
        }

        private void ShutdownExecute()
        {
            // With an empty method string the toast title is just the localized "Shutdown"
            // followed by a space. The store is closed only if the Shutdown call did not throw.
            MethodExecute(GetResourceSafe("Shutdown"), string.Empty, () =>
            {
                batteryService.Shutdown(Address);
                driverStore.Close();
            });
        }

        #endregion

        #region Fields

        private int selectedIntervall;
        private BatteryPack selectedPack;
        private BatteryPack choosedPack;
        private byte packNumber;
        private byte address;
        private PackInformationModel selectedPackData;
        private string softwareVersion;
        private string packProductInfo;
        private string bmsProductInfo;
        private int commValue;
        private int commMaxValue;
        private bool commError;
        private bool autoDisplay;
        /// <summary>
        /// The polling loop writes to these shared models and SelectedPackData points at one of
        /// them.
        /// </summary>
        private readonly Dictionary<BatteryPack, PackInformationModel> packInformations;

        /// <summary>
        /// These belong to the current polling loop and are replaced on each connect.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private Task queryStateTask;

        #endregion
    }
}
