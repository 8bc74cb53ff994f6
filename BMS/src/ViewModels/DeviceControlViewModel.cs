/*
 * Hosts a device-control screen with three sections (registration, remote control and software
 * update) and swaps the child view model that is shown when a menu is picked. MenuCommand and
 * SetView both go through SelectedMenu, which recomputes the three Is* flags. The flag that
 * becomes true calls ShowView, which records the child as activeViewModel and hands it to the
 * IDeviceControlView. Each child view model and its view are resolved from the service provider on
 * first access and kept afterwards. Activation, deactivation and Refresh are passed on to the
 * child that is currently active.
 */
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace BMS.ViewModels
{
    internal class DeviceControlViewModel : LocalizedViewModel, IDeviceControlViewModel, IDataErrorInfo
    {
        private readonly IServiceProvider serviceProvider;
        private DeviceMenu selectedMenu;
        private bool isRegistration;
        private bool isRemoteControl;
        private bool isSoftwareUpdate;
        /// <summary>
        /// The child last shown through ShowView. It is null until SetView selects the first menu,
        /// and it receives the forwarded lifecycle and Refresh calls.
        /// </summary>
        private IViewModel? activeViewModel;

        private IDeviceRegistrationViewModel? registrationViewModel;
        private IDeviceRemoteControlViewModel? remoteControlViewModel;
        private IDeviceSoftwareUpdateViewModel? softwareUpdateViewModel;


        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        protected override void OnActivatedCore()
        {
            // Activates this view model before the active child, while deactivation below runs in
            // the reverse order, so the child's state sits inside its parent's.
            base.OnActivatedCore();
            activeViewModel?.OnActivated();
        }

        protected override void OnDeactivatedCore()
        {
            activeViewModel?.OnDeactivated();
            base.OnDeactivatedCore();
        }

        public DeviceControlViewModel(IServiceProvider serviceProvider, IResourceManager resourceManager) : base(resourceManager)
        {
            this.serviceProvider = serviceProvider;

            MenuCommand = new DelegateCommand<DeviceMenu>(p =>
            {
                SelectedMenu = p;
            });

        }

        public override void SetView(IView view)
        {
            base.SetView(view);

            // Selecting a menu runs ShowView, which casts View, so this has to come after
            // base.SetView. The remote-control section is the one shown first.
            SelectedMenu = DeviceMenu.RemoteControl;
        }

        public ICommand MenuCommand { get; }

        /// <summary>
        /// Built on first read and cached, so each view and view-model pair is created at most once
        /// per instance; the other two section properties work the same way.
        /// </summary>
        public IDeviceRegistrationViewModel RegistrationViewModel
        {
            get
            {
                if (registrationViewModel == null)
                {
                    registrationViewModel = CreateViewModel<IDeviceRegistrationView, IDeviceRegistrationViewModel>();
                }

                return registrationViewModel;
            }

        }

        public IDeviceRemoteControlViewModel RemoteControlViewModel
        {
            get
            {
                if (remoteControlViewModel == null)
                {
                    remoteControlViewModel = CreateViewModel<IDeviceRemoteControlView, IDeviceRemoteControlViewModel>();
                }

                return remoteControlViewModel;
            }
        }

        public IDeviceSoftwareUpdateViewModel SoftwareUpdateViewModel
        {
            get
            {
                if (softwareUpdateViewModel == null)
                {
                    softwareUpdateViewModel = CreateViewModel<IDeviceSoftwareUpdateView, IDeviceSoftwareUpdateViewModel>();
                }

                return softwareUpdateViewModel;
            }
        }

        public bool IsRegistration
        {
            get => isRegistration;
            // The callback passes the current flag to ShowView, which ignores false, so only a
            // section whose flag is true gets shown.
            set => SetProperty(ref isRegistration, value, nameof(IsRegistration), v =>
            {
                ShowView(isRegistration, RegistrationViewModel);
            });
        }

        public bool IsRemoteControl
        {
            get => isRemoteControl;
            set => SetProperty(ref isRemoteControl, value, nameof(IsRemoteControl), v =>
            {
                ShowView(isRemoteControl, RemoteControlViewModel);
            });
        }

        public bool IsSoftwareUpdate
        {
            get => isSoftwareUpdate;
            set => SetProperty(ref isSoftwareUpdate, value, nameof(IsSoftwareUpdate), v =>
            {
                ShowView(isSoftwareUpdate, SoftwareUpdateViewModel);
            });
        }

        public DeviceMenu SelectedMenu
        {
            get => selectedMenu;
            set
            {
                SetProperty(ref selectedMenu, value);
                // All three flags are derived from one value, so at most one is true; e.g.
                // Registration gives true, false, false. Deselected sections leave activeViewModel
                // alone, and the selected one replaces it.
                IsRegistration = selectedMenu == DeviceMenu.Registration;
                IsRemoteControl = selectedMenu == DeviceMenu.RemoteControl;
                IsSoftwareUpdate = selectedMenu == DeviceMenu.SoftwareUpdate;
                // Change notifications are raised again for all three flags, including those whose
                // value stayed the same.
                RaisePropertyChanged(nameof(IsRegistration));
                RaisePropertyChanged(nameof(IsRemoteControl));
                RaisePropertyChanged(nameof(IsSoftwareUpdate));
            }
        }



        public override void Refresh()
        {
            base.Refresh();
            activeViewModel?.Refresh();
        }

        private void ShowView(bool isActive, IViewModel viewModel)
        {
            if (!isActive)
            {
                return;
            }

            activeViewModel = viewModel;
            ((IDeviceControlView)View!).ShowView(viewModel);
        }

        /// <summary>
        /// Both types must be registered with the provider, because GetService returns null for an
        /// unregistered type. The view has its view model bound before the view model is returned
        /// for caching.
        /// </summary>
        private TViewModel CreateViewModel<TView, TViewModel>() where TView : IView where TViewModel : IViewModel
        {
            var view = serviceProvider.GetService<TView>();
            var viewModel = serviceProvider.GetService<TViewModel>();
            view!.SetViewModel(viewModel);
            return viewModel!;
        }
    }
}
