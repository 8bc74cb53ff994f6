/*
 * Layers a delay over the alarm, protect and release selections, so RaisePropertiesChanged
 * announces SelectedAlarm, SelectedProtect, SelectedRelease and then SelectedDelay. Clear and
 * Default run the base resets first, then null the delay or restore it from defaultDelay, which a
 * derived constructor has to set.
 */
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Generic;

namespace BMS.ViewModels
{
    abstract class AlarmProtectReleaseDelaySettingsViewModel : AlarmProtectReleaseSettingsViewModel
    {
        private ushort? selectedDelay;

        protected ushort defaultDelay;

        public AlarmProtectReleaseDelaySettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
        {
        }

        /// <summary>
        /// Stays null until a derived constructor assigns the list.
        /// </summary>
        public IList<ushort> DelayValues { get; protected set; } = null!;

        public ushort? SelectedDelay
        {
            get => selectedDelay;
            set => SetProperty(ref selectedDelay, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        protected override void RaisePropertiesChanged()
        {
            base.RaisePropertiesChanged();
            RaisePropertyChanged(nameof(SelectedDelay));
        }

        public override void Clear()
        {
            base.Clear();
            SelectedDelay = null;
        }

        public override void Default()
        {
            base.Default();
            SelectedDelay = defaultDelay;
        }
    }
}
