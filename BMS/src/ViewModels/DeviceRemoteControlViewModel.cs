/*
 * Drives a paged, searchable list of remote devices and lets the user open a remote connection to
 * the selected one. Every search goes through SearchAsync, which copies the search text, page
 * index and page size into one query to the device service, then publishes the result page and the
 * range counters. Setting the text, page index or page size starts a search in the background, and
 * while auto refresh is on and the view is active a cancellable loop repeats the search every ten
 * seconds. A semaphore lets only one search run at a time.
 */
using Microsoft.Extensions.Logging;
using BMS.Abstractions.Interfaces;
using BMS.Logic.Interfaces;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;
using Ixledex.Device.Service.Interfaces;
using Ixledex.Resource.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BMS.MVVM;

namespace BMS.ViewModels
{
    class DeviceRemoteControlViewModel : LocalizedViewModel, BMS.MVVM.Interfaces.IDeviceRemoteControlViewModel, IDataErrorInfo
    {
        private readonly ILogger<DeviceRemoteControlViewModel> logger;
        private readonly IDeviceService deviceService;
        private readonly DriverStoreViewModel driverStoreViewModel;
        private readonly IToasterHandler toasterHandler;
        private CancellationTokenSource cancellationTokenSource;
        private readonly SemaphoreSlim searchSemaphore = new SemaphoreSlim(1, 1);
        private bool autoRefresh;
        private Task searchTask;

        public DeviceRemoteControlViewModel(
            ILogger<DeviceRemoteControlViewModel> logger,
            IDeviceService deviceService,
            DriverStoreViewModel driverStoreViewModel,
            IOauthViewModel oauthViewModel,
            IToasterHandler toasterHandler,
            IResourceManager resourceManager)
            : base(resourceManager)
        {
            this.logger = logger;
            this.deviceService = deviceService;
            this.driverStoreViewModel = driverStoreViewModel;
            this.OauthViewModel = oauthViewModel;
            // Login state is part of ConnectCommand's can-execute test, so a login change has to
            // make the commands re-query.
            this.OauthViewModel.IsLoggedOnChanged += OauthViewModel_IsLoggedOnChanged;
            this.toasterHandler = toasterHandler;
            // The fields are set rather than the properties, whose setters would start a search
            // while the object is still being built.
            this.pageIndex = 0;
            this.pageSize = 20;

            this.autoRefresh = false;

            var columns = new List<IColumn<DeviceDto>>();
            // This column has an empty header and shows only a status template. For example, a
            // device last heard from 3 minutes ago fails the one-minute test but passes the
            // five-minute one, so it shows as idle. A device with no communication time shows the
            // none template.
            columns.Add(new Column<DeviceDto, DateTimeOffset?>(string.Empty, state => state.RemoteLastCommunication)
            {
                TemplateSelectorFunc = v =>
                {
                    var now = DateTimeOffset.UtcNow;
                    return !v.HasValue ? "NoneTemplate" :
                           v.Value.AddMinutes(1) > now ? "OnlineTemplate" :
                           v.Value.AddMinutes(5) > now ? "IdleTemplate" : "OfflineTemplate";
                }
            });
            columns.Add(new Column<DeviceDto, string>(GetResourceSafe("Serialnumber"), state => state.DeviceId));
            columns.Add(new Column<DeviceDto, DateTimeOffset?>(GetResourceSafe("DateTime"), state => state.RemoteLastCommunication));
            columns.Add(new Column<DeviceDto, string>(GetResourceSafe("Name of device"), state => state.OwnerInfo.Name));
            columns.Add(new Column<DeviceDto, string>(GetResourceSafe("Address of device"), state => state.OwnerInfo.Address.FullAddress));
            Columns = columns;

            // The paging commands only change PageIndex, and its setter starts the search. They
            // are enabled only while the new index would stay in 0 to TotalPages - 1. With
            // TotalPages 0, neither NextPage nor LastPage can run.
            this.FirstPageCommand = new DelegateCommand(() => PageIndex = 0, () => PageIndex > 0);
            this.PreviousPageCommand = new DelegateCommand(() => PageIndex--, () => PageIndex > 0);
            this.NextPageCommand = new DelegateCommand(() => PageIndex++, () => PageIndex < TotalPages - 1);
            this.LastPageCommand = new DelegateCommand(() => PageIndex = Convert.ToInt32(TotalPages - 1), () => PageIndex < TotalPages - 1);

            // Search has no condition of its own beyond the role. Connect also needs a login and a
            // selected device.
            this.SearchCommand = new PermissionCommand("bms.role.operator", () => SearchExecute(), () => true);
            this.ConnectCommand = new PermissionCommand("bms.role.operator",() => ConnectExecute(),() => OauthViewModel.IsLoggedOn && SelectedItem != null);
        }

        private void OauthViewModel_IsLoggedOnChanged(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called after every result page and selection change, because the can-execute tests read
        /// PageIndex, TotalPages, SelectedItem and the login state.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            FirstPageCommand.RaiseCanExecuteChanged();
            PreviousPageCommand.RaiseCanExecuteChanged();
            NextPageCommand.RaiseCanExecuteChanged();
            LastPageCommand.RaiseCanExecuteChanged();
            SearchCommand.RaiseCanExecuteChanged();
            ConnectCommand.RaiseCanExecuteChanged();
        }

        public IList<IColumn<DeviceDto>> Columns { get; }
        IEnumerable<IColumn> BMS.MVVM.Interfaces.IDeviceRemoteControlViewModel.Columns => Columns;

        public IOauthViewModel OauthViewModel { get; }
        public DelegateCommand FirstPageCommand { get; }
        public DelegateCommand PreviousPageCommand { get; }
        public DelegateCommand NextPageCommand { get; }
        public DelegateCommand LastPageCommand { get; }

        public PermissionCommand SearchCommand { get; }
        public PermissionCommand ConnectCommand { get; }

        /// <summary>
        /// Validation errors for bound fields come from ValidationHelper, for the object as a whole
        /// and for each property by name.
        /// </summary>
        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        protected override void OnActivatedCore()
        {
            base.OnActivatedCore();
            // The refresh loop runs only while the view is active. Deactivation cancels it, and
            // reactivation restarts it if auto refresh is still on.
            if (this.AutoRefresh)
            {
                this.StartSearchTask();
            }
        }

        protected override void OnDeactivatedCore()
        {
            this.StopSearchTask();
            base.OnDeactivatedCore();
        }
        private void AutoRefreshChanged()
        {
            if (this.AutoRefresh)
            {
                this.StartSearchTask();
            }
            else
            {
                this.StopSearchTask();
            }
        }

        private void StartSearchTask()
        {
            // Cancels the previous loop first. If that loop's task is not already canceled, this
            // waits up to one second for it to finish, so two loops don't overlap their searches.
            this.cancellationTokenSource?.Cancel();
            if (searchTask?.Status != TaskStatus.Canceled)
            {
                searchTask?.Wait(TimeSpan.FromSeconds(1));
            }

            this.cancellationTokenSource = new CancellationTokenSource();
            var token = this.cancellationTokenSource.Token;


            searchTask = Task.Run(async () =>
            {
                try
                {
                    logger.LogDebug("QueryTask started");
                    // The same token ends the delay and any search in progress. AutoRefresh is
                    // checked again on each pass, so a loop that is turned off skips its search
                    // even before cancellation takes effect.
                    while (!token.IsCancellationRequested)
                    {
                        if (AutoRefresh)
                        {
                            await SearchAsync(token);
                        }
                        // When the token is canceled, the delay throws TaskCanceledException,
                        // which the empty catch below absorbs, so stopping ends the loop quietly.
                        await Task.Delay(TimeSpan.FromSeconds(10), token);
                    }
                    logger.LogDebug("QueryTask ended");
                }
                catch (TaskCanceledException)
                {
                }
            }, token);
        }

        /// <summary>
        /// Only signals cancellation and doesn't wait. The loop ends at its next delay or search
        /// call.
        /// </summary>
        private void StopSearchTask()
        {
            this.cancellationTokenSource?.Cancel();
        }

        private bool isBusy;
        public bool IsBusy { get => this.isBusy; set => SetProperty(ref this.isBusy, value); }

        private string busyText;
        public string BusyText { get => this.busyText; set => SetProperty(ref this.busyText, value); }

        public bool AutoRefresh { get => this.autoRefresh; set { SetProperty(ref this.autoRefresh, value, AutoRefreshChanged); } }

        private string searchText;
        public string SearchText { get => this.searchText; set { SetProperty(ref this.searchText, value, SearchExecute); } }

        private int pageIndex;
        public int PageIndex { get => this.pageIndex; set { SetProperty(ref this.pageIndex, value, SearchExecute); } }


        private int pageSize;
        public int PageSize { get => this.pageSize; set { SetProperty(ref this.pageSize, value, SearchExecute); } }

        private long totalPages;
        public long TotalPages { get => this.totalPages; set => SetProperty(ref this.totalPages, value); }

        private long totalCount;
        public long TotalCount { get => this.totalCount; set => this.SetProperty(ref this.totalCount, value); }

        private long from;
        public long From { get => this.from; set => SetProperty(ref from, value); }

        private long to;
        public long To { get => this.to; set => SetProperty(ref to, value); }

        private IReadOnlyCollection<DeviceDto> items;
        public IReadOnlyCollection<DeviceDto> Items
        {
            get => this.items;
            set
            {
                // The selected id is read before the list is replaced. Afterwards the selection
                // moves to the item in the new page with the same DeviceId, or becomes null if
                // that device is not on the page.
                var sid = this.SelectedItem?.DeviceId;
                SetProperty(ref this.items, value, () => SelectedItem = this.Items?.FirstOrDefault(i => i.DeviceId == sid));
            }
        }

        private DeviceDto selectedItem;
        public DeviceDto SelectedItem { get => this.selectedItem; set => SetProperty(ref this.selectedItem, value, () => 
        { 
            // The driver store is told which device is current, and Connect's enabled state is
            // refreshed.
            this.driverStoreViewModel.SelectedDeviceId = this.SelectedItem?.DeviceId;
            RaiseCanExecuteChanged();
        }
        ); 
        }

        private async Task SearchAsync(CancellationToken token = default)
        {
            // Without a login there is no query and the current results stay as they are.
            if (!this.OauthViewModel.IsLoggedOn)
            {
                return;
            }
            // Only one search runs at a time. A caller waits for a running search to end, so a
            // page or text change made meanwhile is searched with the values current by then.
            if (!await this.searchSemaphore.WaitAsync(Timeout.InfiniteTimeSpan, token))
            {
                return;
            }
            // BusyText and IsBusy are set only after the semaphore is taken, so they describe the
            // search that is actually running.
            this.BusyText = GetResourceSafe("Searching");
            this.IsBusy = true;
            try
            {
                var searchParams = new BmsSearchParams()
                {
                    SearchText = this.SearchText,
                    PageSize = this.PageSize,
                    PageIndex = this.PageIndex,
                    EnabledFeatures = new[] { Ixledex.Resource.Model.DeviceFeature.BMS }
                };

                var devices = await this.deviceService.SearchAsync(searchParams, token);
                this.Items = devices.Items;

                this.TotalPages = devices.TotalPages;
                this.TotalCount = devices.TotalCount;
                // The service index is zero-based and the display range is one-based. For example,
                // IndexFrom 40, PageSize 20 and TotalCount 47 give From 41 and To 60, which is
                // then cut down to 47.
                this.From = devices.IndexFrom + 1;
                this.To = devices.IndexFrom + devices.PageSize;
                if (this.To > TotalCount)
                {
                    this.To = TotalCount;
                }
                RaiseCanExecuteChanged();
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e)
            {
                // Other failures are logged in full, and the user sees a toast with the exception
                // message.
                logger.LogError(e.ToString());
                toasterHandler.Show(GetResourceSafe("Search error") ?? "", e.Message, ToastTypes.Error); ;
            }
            finally
            {
                this.IsBusy = false;
                // Releasing in finally means a failed or canceled search still lets the next
                // caller in.
                this.searchSemaphore.Release();
            }
        }
        private void SearchExecute()
        {
            // Runs without a token on the thread pool, so searches started by property changes are
            // not stopped by deactivation. Overlapping calls queue on the semaphore.
            Task.Run(async () => await SearchAsync());
        }

        private void ConnectExecute()
        {
            Task.Run(() =>
            {
                // The connection runs on the thread pool with its own busy text. SelectedItem is
                // read when the task runs, not when the command was invoked.
                this.BusyText = GetResourceSafe("Connecting");
                this.IsBusy = true;
                try
                {
                    // The driver store is switched to a remote driver, which is pointed at the
                    // selected device and opened. A thrown error becomes an error toast instead of
                    // a success toast.
                    var driver = this.driverStoreViewModel.ChangeTo<IRemoteDriver>();
                    driver.DeviceId = this.SelectedItem.DeviceId;
                    driver.Open();
                    toasterHandler.Show(GetResourceSafe("Connection") ?? "", GetResourceSafe("Operation success"), ToastTypes.Success);
                }
                catch (Exception e)
                {
                    logger.LogError(e.ToString());
                    toasterHandler.Show(GetResourceSafe("Connect error") ?? "", e.Message, ToastTypes.Error); ;
                }
                finally
                {
                    this.IsBusy = false;
                }
            });
        }
    }
}
