/*
 * Drives the main window by turning a menu choice into one active page, whose view model is built
 * on first use and handed to the window to display. Selecting a menu sets six boolean flags. Each
 * flag's change callback calls ShowView, which acts only for the flag that is true. Views and view
 * models are resolved from the service provider and paired in CreateViewModel. Page display, modal
 * dialogs and the window rectangle all cast View to IMainWindow without a null check, so the
 * window must be attached before Setup runs.
 */
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

namespace BMS.ViewModels
{
    internal class MainViewModel : LocalizedViewModel, IMainViewModel
    {
        readonly IServiceProvider serviceProvider;
        readonly Localization localization;

        /// <summary>
        /// Set only through the SelectedMenu setter, which keeps the six Is* flags in step with it.
        /// </summary>
        MainMenu selectedMenu;

        bool isRealtimeMonitoring;
        bool isMultiMonitoring;
        bool isMemoryInfo;
        bool isParameterSettings;
        bool isSystemConfig;

        IRealtimeMonitoringViewModel realtimeMonitoringViewModel;
        IMultiMonitoringViewModel multiMonitoringViewModel;
        IMemoryInfoViewModel memoryInfoViewModel;
        IParameterSettingsViewModel parameterSettingsViewModel;
        ISystemConfigViewModel systemConfigViewModel;
        IDeviceControlViewModel deviceControlViewModel;

        /// <summary>
        /// The page last shown by ShowView. It stays null until the first menu selection, so
        /// Refresh uses a null-conditional call.
        /// </summary>
        IViewModel activeViewModel;
        Language selectedLanguage;

        bool isDeviceControl;

        public MainViewModel(IServiceProvider serviceProvider) : base(serviceProvider.GetService<IResourceManager>())
        {
            this.serviceProvider = serviceProvider;

            // The command parameter is the MainMenu value bound in the view, and assigning it runs
            // the whole flag update in SelectedMenu.
            MenuCommand = new DelegateCommand<MainMenu>(p => SelectedMenu = p);

            ChangePasswordCommand = new DelegateCommand(ChangePasswordExecute);

            OauthViewModel = this.serviceProvider.GetService<IOauthViewModel>();

            // Holds the configured culture id that Setup matches against Languages to pick the
            // starting language.
            localization = this.serviceProvider.GetService<Microsoft.Extensions.Options.IOptions<Localization>>().Value;

            Languages = ResourceManager.Languages();
        }

        void IMainViewModel.Setup()
        {
            // Selects the default page first, so the monitoring view is created and shown when the
            // window opens.
            SelectedMenu = MainMenu.RealtimeMonitoring;
            // SingleOrDefault yields null when no language id matches the configured culture and
            // throws if more than one does. With null, RefreshLocalization receives a null id.
            SelectedLanguage = Languages.SingleOrDefault(l => l.Id == localization.CultureInfo);
        }

        public IList<Language> Languages { get; }

        public ICommand MenuCommand { get; }

        public ICommand ChangePasswordCommand { get; }

        public IOauthViewModel OauthViewModel { get; }

        /// <summary>
        /// Each page view model is created lazily by CreateViewModel on first read and then cached
        /// in its field, so later reads return the same instance.
        /// </summary>
        public IRealtimeMonitoringViewModel RealtimeMonitoringViewModel => realtimeMonitoringViewModel ?? (realtimeMonitoringViewModel = CreateViewModel<IRealtimeMonitoringView, IRealtimeMonitoringViewModel>());

        public IMultiMonitoringViewModel MultiMonitoringViewModel => multiMonitoringViewModel ?? (multiMonitoringViewModel = CreateViewModel<IMultiMonitoringView, IMultiMonitoringViewModel>());

        public IMemoryInfoViewModel MemoryInfoViewModel => memoryInfoViewModel ?? (memoryInfoViewModel = CreateViewModel<IMemoryInfoView, IMemoryInfoViewModel>());

        public IParameterSettingsViewModel ParameterSettingsViewModel => parameterSettingsViewModel ?? (parameterSettingsViewModel = CreateViewModel<IParameterSettingsView, IParameterSettingsViewModel>());

        public ISystemConfigViewModel SystemConfigViewModel => systemConfigViewModel ?? (systemConfigViewModel = CreateViewModel<ISystemConfigView, ISystemConfigViewModel>());

        public IDeviceControlViewModel DeviceControlViewModel => deviceControlViewModel ?? (deviceControlViewModel = CreateViewModel<IDeviceControlView, IDeviceControlViewModel>());

        public Language SelectedLanguage
        {
            get => selectedLanguage;
            // View is cast with a null-conditional, so changing the language before a window is
            // attached only stores the value.
            set => SetProperty(ref selectedLanguage, value, "SelectedLanguage", () =>
            {
                ((IMainWindow)View)?.RefreshLocalization(selectedLanguage?.Id);
            });
        }

        public bool IsRealtimeMonitoring
        {
            get => isRealtimeMonitoring;
            // The view model argument is evaluated before ShowView checks the flag. Whenever this
            // callback runs, the page's view model is created even if the page is not being shown.
            set => SetProperty(ref isRealtimeMonitoring, value, nameof(IsRealtimeMonitoring), v => ShowView(isRealtimeMonitoring, RealtimeMonitoringViewModel));
        }

        public bool IsMultiMonitoring
        {
            get => isMultiMonitoring;
            set => SetProperty(ref isMultiMonitoring, value, nameof(IsMultiMonitoring), v => ShowView(isMultiMonitoring, MultiMonitoringViewModel));
        }

        public bool IsMemoryInfo
        {
            get => isMemoryInfo;
            set => SetProperty(ref isMemoryInfo, value, nameof(IsMemoryInfo), v => ShowView(isMemoryInfo, MemoryInfoViewModel));
        }

        public bool IsParameterSettings
        {
            get => isParameterSettings;
            set => SetProperty(ref isParameterSettings, value, nameof(IsParameterSettings), v => ShowView(isParameterSettings, ParameterSettingsViewModel));
        }

        public bool IsSystemConfig
        {
            get => isSystemConfig;
            set => SetProperty(ref isSystemConfig, value, nameof(IsSystemConfig), v => ShowView(isSystemConfig, SystemConfigViewModel));
        }

        public bool IsDeviceControl
        {
            get => isDeviceControl;
            set => SetProperty(ref isDeviceControl, value, nameof(IsDeviceControl), v => ShowView(isDeviceControl, DeviceControlViewModel));
        }

        public MainMenu SelectedMenu
        {
            get => selectedMenu;
            set
            {
                // All six flags are assigned from the new value. For example, choosing MemoryInfo
                // sets IsMemoryInfo true and the other five false, so only the memory page reaches
                // the window.
                SetProperty(ref selectedMenu, value, nameof(SelectedMenu));

                IsRealtimeMonitoring = selectedMenu == MainMenu.RealtimeMonitoring;
                IsMultiMonitoring = selectedMenu == MainMenu.MultiMonitoring;
                IsMemoryInfo = selectedMenu == MainMenu.MemoryInfo;
                IsParameterSettings = selectedMenu == MainMenu.ParameterSettings;
                IsSystemConfig = selectedMenu == MainMenu.SystemConfig;
                IsDeviceControl = selectedMenu == MainMenu.DeviceControl;

                // Change notifications are raised for all six flags after they are set, whatever
                // SetProperty reported for each one.
                RaisePropertyChanged(nameof(IsRealtimeMonitoring));
                RaisePropertyChanged(nameof(IsMultiMonitoring));
                RaisePropertyChanged(nameof(IsMemoryInfo));
                RaisePropertyChanged(nameof(IsParameterSettings));
                RaisePropertyChanged(nameof(IsSystemConfig));
                RaisePropertyChanged(nameof(IsDeviceControl));
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            // Forwards the refresh only to the page currently shown, not to other cached pages.
            activeViewModel?.Refresh();
        }

        public Rectangle Rectangle => ((IMainWindow)View).Rectangle;

        public bool ShowModal<TView>(IViewModel viewModel) where TView : IView => ((IMainWindow)View).ShowModal<TView>(viewModel);

        public void SetModalDialogResult<TView>(bool dialogResult) where TView : IView => ((IMainWindow)View).SetModalDialogResult<TView>(dialogResult);

        void ShowView(bool isActive, IViewModel viewModel)
        {
            // Only a newly true flag changes the page, so the five flags cleared in the same
            // update leave the active view alone.
            if (!isActive)
            {
                return;
            }

            activeViewModel = viewModel;

            ((IMainWindow)View).ShowView(viewModel);
        }

        TViewModel CreateViewModel<TView, TViewModel>() where TView : IView where TViewModel : IViewModel
        {
            // Both types must be registered. GetService returns null for a missing service, and
            // SetViewModel would then be called on null.
            TView view = serviceProvider.GetService<TView>();
            TViewModel viewModel = serviceProvider.GetService<TViewModel>();

            // The view is wired to its view model here but not kept. Only the view model is
            // returned and cached.
            view.SetViewModel(viewModel);

            return viewModel;
        }

        void ChangePasswordExecute()
        {
            // The dialog result returned by ShowModal is ignored.
            ShowModal<IChangePasswordView>(serviceProvider.GetService<IChangePasswordViewModel>());
        }
    }
}
