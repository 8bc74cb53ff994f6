/*
 * Root of the settings view models. It keeps the logger and options for subclasses, exposes the
 * IsChecked enable flag, and declares Read and Write, which move values between the view model and
 * a battery at a given address through IBatteryService. IDataErrorInfo validation is handed to
 * ValidationHelper, either for the whole object or for one property. Clear unchecks the flag,
 * Default checks it, and subclasses extend both.
 */
using BMS.Logic.Interfaces;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    abstract class BaseSettingsViewModel : LocalizedViewModel, ISettingsViewModel, IDataErrorInfo
    {
        private bool isChecked;

        protected readonly ILogger logger;

        protected readonly IOptions<Parameters> parameters;

        public abstract void Read(IBatteryService batteryService, byte address);

        public abstract void Write(IBatteryService batteryService, byte address);

        string? IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string? IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);


        public BaseSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(resourceManager)
        {
            this.logger = logger;
            this.parameters = parameters;
        }

        public bool IsChecked
        {
            get => isChecked;
            set => SetProperty(ref isChecked, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        /// <summary>
        /// Each subclass lists the property names to announce again after a change.
        /// </summary>
        protected abstract void RaisePropertiesChanged();

        public virtual void Clear()
        {
            IsChecked = false;
        }

        public virtual void Default()
        {
            IsChecked = true;
        }
    }
}
