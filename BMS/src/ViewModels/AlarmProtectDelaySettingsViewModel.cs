/*
 * Adds a delay choice to the alarm and protect settings. Subclasses fill DelayValues and
 * defaultDelay, and the view binds SelectedDelay. Clear and Default first run the base reset of
 * the check flag and the alarm and protect values, then null or restore the delay. The
 * RaisePropertiesChanged override adds SelectedDelay to the base notification list.
 */
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Generic;

namespace BMS.ViewModels
{
    abstract class AlarmProtectDelaySettingsViewModel : AlarmProtectSettingsViewModel
    {
        private ushort? selectedDelay;

        /// <summary>
        /// Default copies this value into SelectedDelay; derived constructors set it through the
        /// out argument of ParamSetting.Get.
        /// </summary>
        protected ushort defaultDelay;

        public AlarmProtectDelaySettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
        {
        }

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
