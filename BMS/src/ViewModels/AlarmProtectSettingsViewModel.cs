/*
 * Holds the enable flag plus an alarm and a protection threshold, each picked from a list that a
 * derived constructor fills. Every setter passes the virtual RaisePropertiesChanged to
 * SetProperty, so the most derived override decides which names are announced again. This override
 * is the root of that chain and raises only SelectedAlarm and SelectedProtect, not IsChecked.
 * Clear and Default call the base first, so the flag changes before the values.
 */
using BMS.Logic.Interfaces;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    abstract class AlarmProtectSettingsViewModel : BaseSettingsViewModel
    {
        private decimal? selectedAlarm;

        private decimal? selectedProtect;

        protected decimal defaultAlarm;

        protected decimal defaultProtect;

        public AlarmProtectSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
        {
        }

        public IList<decimal> AlarmValues { get; protected set; } = null!;

        public IList<decimal> ProtectValues { get; protected set; } = null!;

        public decimal? SelectedAlarm
        {
            get => selectedAlarm;
            set => SetProperty(ref selectedAlarm, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        public decimal? SelectedProtect
        {
            get => selectedProtect;
            set => SetProperty(ref selectedProtect, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        protected override void RaisePropertiesChanged()
        {
            // There is no base call here because the base method is abstract.
            RaisePropertyChanged(nameof(SelectedAlarm));
            RaisePropertyChanged(nameof(SelectedProtect));
        }

        public override void Clear()
        {
            base.Clear();
            SelectedAlarm = default;
            SelectedProtect = default;
        }

        public override void Default()
        {
            base.Default();
            SelectedAlarm = defaultAlarm;
            SelectedProtect = defaultProtect;
        }
    }
}
