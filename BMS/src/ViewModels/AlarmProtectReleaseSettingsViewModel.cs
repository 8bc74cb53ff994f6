/*
 * Extends the alarm and protect settings with a release threshold picked from ReleaseValues.
 * RaisePropertiesChanged adds SelectedRelease after the base names. Clear nulls the release after
 * the base clears the flag and the alarm and protect values, and Default restores defaultRelease
 * after the base defaults.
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
    abstract class AlarmProtectReleaseSettingsViewModel : AlarmProtectSettingsViewModel
    {
        private decimal? selectedRelease;

        /// <summary>
        /// Default copies this into SelectedRelease; nothing here assigns it, so it stays 0 unless
        /// a derived class sets it.
        /// </summary>
        protected decimal defaultRelease;

        public AlarmProtectReleaseSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
        {
        }

        public IList<decimal> ReleaseValues { get; protected set; } = null!;

        public decimal? SelectedRelease
        {
            get => selectedRelease;
            set => SetProperty(ref selectedRelease, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        protected override void RaisePropertiesChanged()
        {
            base.RaisePropertiesChanged();
            RaisePropertyChanged(nameof(SelectedRelease));
        }

        public override void Clear()
        {
            base.Clear();
            SelectedRelease = null;
        }

        public override void Default()
        {
            base.Default();
            SelectedRelease = defaultRelease;
        }
    }
}
