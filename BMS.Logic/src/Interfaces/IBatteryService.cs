using BMS.Logic.Models;
using System;

namespace BMS.Logic.Interfaces
{
    /// <summary>
    /// Commands to a BMS at the given address. Each call returns the decoded response for that
    /// command.
    /// </summary>
    public interface IBatteryService
    {
        /// <summary>
        /// Gets the pack analog quantity.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_pack">The pack.</param>
        /// <returns></returns>
        PackAnalogQuantityResponse GetPackAnalogQuantity(byte _address, BatteryPack _pack = BatteryPack.PACKALL);

        /// <summary>
        /// Gets the pack alarm.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_pack">The pack.</param>
        /// <returns></returns>
        PackAlarmResponse GetPackAlarm(byte _address, BatteryPack _pack = BatteryPack.PACKALL);

        /// <summary>
        /// Gets the number of packs.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        NumberOfPacksResponse GetNumberOfPacks(byte _address);

        /// <summary>
        /// Controls the command.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_command">The command.</param>
        /// <returns></returns>
        EmptyResponse ControlCommand(byte _address, BatteryCommand _command);

        /// <summary>
        /// Charges the MOFSET control.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_turnOn">if set to <c>true</c> [turn on].</param>
        /// <returns></returns>
        IndicationStatus ChargeMOSFETControl(byte _address, bool _turnOn);

        /// <summary>
        /// Discharges the MOFSET control.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_turnOn">if set to <c>true</c> [turn on].</param>
        /// <returns></returns>
        IndicationStatus DischargeMOSFETControl(byte _address, bool _turnOn);

        /// <summary>
        /// Shutdowns the specified battery adr.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        EmptyResponse Shutdown(byte _address);

        /// <summary>
        /// Gets the sleep parameters.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        SleepResponse GetSleepParameters(byte _address);

        /// <summary>
        /// Reads the history.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_nth">The nth.</param>
        /// <returns></returns>
        HistoryResponse ReadHistory(byte _address, ushort _nth);

        /// <summary>
        /// Restores the default parameters.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        EmptyResponse RestoreDefaultParameters(byte _address);

        /// <summary>
        /// Sets the capacity release percentage.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_percent">The percent.</param>
        /// <returns></returns>
        EmptyResponse SetCapacityReleasePercentage(byte _address, byte _percent);

        /// <summary>
        /// Gets the pack capacity information.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        PackCapacityResponse GetPackCapacityInformation(byte _address);

        /// <summary>
        /// Sets the pack capacity information.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_packRemainingCapacity">The _pack remaining capacity.</param>
        /// <param name="_packFullCapacity">Full capacity of the pack.</param>
        /// <param name="_packDesignCapacity">Design capacity of the pack.</param>
        /// <returns></returns>
        EmptyResponse SetPackCapacityInformation(byte _address, Capacity _packRemainingCapacity, Capacity _packFullCapacity, Capacity _packDesignCapacity);

        /// <summary>
        /// Sets the sleep parameters.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_sleepingCellVoltage">The sleeping cell voltage.</param>
        /// <param name="_sleepDelayTime">The sleep delay time.</param>
        /// <returns></returns>
        EmptyResponse SetSleepParameters(byte _address, MilliVoltage _sleepingCellVoltage, ushort _sleepDelayTime);

        /// <summary>
        /// Calibrates the vref.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_vref">The vref.</param>
        /// <returns></returns>
        EmptyResponse CalibrateVref(byte _address, MilliVoltage _vref);

        /// <summary>
        /// Calibrates the zero current.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_current">The current.</param>
        /// <returns></returns>
        EmptyResponse CalibrateZeroCurrent(byte _address, Amper _current);

        /// <summary>
        /// Calibrates the DSG current.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_current">The current.</param>
        /// <returns></returns>
        EmptyResponse CalibrateDSGCurrent(byte _address, Amper _current);

        /// <summary>
        /// Calibrates the CHG current.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_current">The current.</param>
        /// <returns></returns>
        EmptyResponse CalibrateCHGCurrent(byte _address, Amper _current);

        /// <summary>
        /// Calibrates the pack voltage.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_packVoltage">The pack voltage.</param>
        /// <returns></returns>
        EmptyResponse CalibratePackVoltage(byte _address, MilliVoltage _packVoltage);

        /// <summary>
        /// Sets the battery alarms.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_cutOffVoltage">The cut off voltage.</param>
        /// <param name="_cutOffCurrent">The cut off current.</param>
        /// <param name="_lowVolumeAlarm">The low volume alarm.</param>
        /// <returns></returns>
        EmptyResponse SetBatteryAlarms(byte _address, MilliVoltage _cutOffVoltage, Amper _cutOffCurrent, byte _lowVolumeAlarm);

        /// <summary>
        /// Gets the battery alarms.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        BatteryAlarmResponse GetBatteryAlarms(byte _address);

        /// <summary>
        /// Gets the bms time date.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        TimeResponse GetBMSTimeDate(byte _address);

        /// <summary>
        /// Sets the bms time date.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_time">The time.</param>
        /// <returns></returns>
        EmptyResponse SetBMSTimeDate(byte _address, DateTime _time);

        /// <summary>
        /// Clears the history.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        EmptyResponse ClearHistory(byte _address);

        /// <summary>
        /// Sets the number of battery strings.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_number">The number.</param>
        /// <returns></returns>
        EmptyResponse SetNumberOfBatteryStrings(byte _address, byte _number);

        /// <summary>
        /// Sets the equalization.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_turnOn">The turn on.</param>
        /// <param name="_openingDifferentialPresure">The opening differential.</param>
        /// <returns></returns>
        EmptyResponse SetEqualization(byte _address, MilliVoltage _turnOn, MilliVoltage _openingDifferentialPresure);

        /// <summary>
        /// Gets the equalization.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        EqualizationResponse GetEqualization(byte _address);

        /// <summary>
        /// Sets the time of timed storage.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_number">The number.</param>
        /// <returns></returns>
        EmptyResponse SetTimedStorageInterval(byte _address, byte _number);

        /// <summary>
        /// Gets the time of timed storage.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        ByteResponse GetTimedStorageInterval(byte _address);

        /// <summary>
        /// Sets the time of timed storage start.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_time">The time.</param>
        /// <returns></returns>
        EmptyResponse SetTimedStorageStartTime(byte _address, DateTime _time);

        /// <summary>
        /// Gets the time of timed storage start.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        TimeResponse GetTimedStorageStartTime(byte _address);

        /// <summary>
        /// Sets the time of timed storage end.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_time">The time.</param>
        /// <returns></returns>
        EmptyResponse SetTimedStorageEndTime(byte _address, DateTime _time);

        /// <summary>
        /// Gets the time of timed storage end.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        TimeResponse GetTimedStorageEndTime(byte _address);

        /// <summary>
        /// Sets the charge discharge cycle.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <param name="_number">The number.</param>
        /// <returns></returns>
        EmptyResponse SetChargeDischargeCycle(byte _address, ushort _number);

        /// <summary>
        /// Gets the software version information.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        StringResponse GetSoftwareVersionInformation(byte _address);

        /// <summary>
        /// Gets the product information.
        /// </summary>
        /// <param name="_address">The adr.</param>
        /// <returns></returns>
        StringResponse GetProductInformation(byte _address);

        /// <summary>
        /// Sets the BMS product information.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_version">The _version.</param>
        /// <returns></returns>
        EmptyResponse SetBMSProductInformation(byte _address, string _version);

        /// <summary>
        /// Sets the pack product information.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_version">The _version.</param>
        /// <returns></returns>
        EmptyResponse SetPackProductInformation(byte _address, string _version);

        /// <summary>
        /// Sets the monomerovercharge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_alarm">The _alarm.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_recovery">The _recovery.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetMonomerOvercharge(byte _address, 
            BatteryEnableDisable _control, TotalVoltage _alarm, TotalVoltage  _protection, TotalVoltage _recovery, ushort _delay);

        /// <summary>
        /// Gets the monomerovercharge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        ChargeResponse GetMonomerOvercharge(byte _address);

        /// <summary>
        /// Sets the monomeroverdischarge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_alarm">The _alarm.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_recovery">The _recovery.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetMonomerOverdischarge(byte _address,
            BatteryEnableDisable _control, TotalVoltage _alarm, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay);

        /// <summary>
        /// Gets the monomeroverdischarge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        ChargeResponse GetMonomerOverdischarge(byte _address);

        /// <summary>
        /// Sets the overall overcharge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_warning">The _warning.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_recovery">The _recovery.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetOverallOvercharge(byte _address,
            BatteryEnableDisable _control, TotalVoltage _warning, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay);

        /// <summary>
        /// Gets the overall overcharge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        ChargeResponse GetOverallOvercharge(byte _address);

        /// <summary>
        /// Sets the overall overdischarge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_warning">The _warning.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_recovery">The _recovery.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetOverallOverdischarge(byte _address,
            BatteryEnableDisable _control, TotalVoltage _warning, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay);

        /// <summary>
        /// Gets the overall overdischarge.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        ChargeResponse GetOverallOverdischarge(byte _address);

        /// <summary>
        /// Sets the charging overcurrent.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_alarm">The _alarm.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetChargingOvercurrent(byte _address,
            BatteryEnableDisable _control, Amper _alarm, Amper _protection, ushort _delay);

        /// <summary>
        /// Gets the charging overcurrent.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        ChargingResponse GetChargingOvercurrent(byte _address);

        /// <summary>
        /// Sets the discharging overcurrent.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_alarm">The _alarm.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetDischargingOvercurrent(byte _address,
            BatteryEnableDisable _control, Amper _alarm, Amper _protection, ushort _delay);

        /// <summary>
        /// Gets the discharging overcurrent.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        DischargingResponse GetDischargingOvercurrent(byte _address);

        /// <summary>
        /// Sets the battery high temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_chargingAlarm">The _chargingAlarm.</param>
        /// <param name="_chargingProtection">The _chargingProtection.</param>
        /// <param name="_chargingRecovery">The _chargingRecovery.</param>
        /// <param name="_dischargingAlarm">The _dischargingAlarm.</param>
        /// <param name="_dischargingProtection">The _dischargingProtection.</param>
        /// <param name="_dischargingRecovery">The _dischargingRecovery.</param>
        /// <returns></returns>
        EmptyResponse SetBatteryHighTemperature(byte _address,
            BatteryEnableDisable _control, Temperature _chargingAlarm, Temperature _chargingProtection, Temperature _chargingRecovery,
            Temperature _dischargingAlarm, Temperature _dischargingProtection, Temperature _dischargingRecovery);

        /// <summary>
        /// Gets the battery high temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        TemperatureResponse GetBatteryHighTemperature(byte _address);

        /// <summary>
        /// Sets the battery low temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_chargingAlarm">The _chargingAlarm.</param>
        /// <param name="_chargingProtection">The _chargingProtection.</param>
        /// <param name="_chargingRecovery">The _chargingRecovery.</param>
        /// <param name="_dischargingAlarm">The _dischargingAlarm.</param>
        /// <param name="_dischargingProtection">The _dischargingProtection.</param>
        /// <param name="_dischargingRecovery">The _dischargingRecovery.</param>
        /// <returns></returns>
        EmptyResponse SetBatteryLowTemperature(byte _address,
            BatteryEnableDisable _control, Temperature _chargingAlarm, Temperature _chargingProtection, Temperature _chargingRecovery,
            Temperature _dischargingAlarm, Temperature _dischargingProtection, Temperature _dischargingRecovery);

        /// <summary>
        /// Gets the battery low temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        TemperatureResponse GetBatteryLowTemperature(byte _address);

        /// <summary>
        /// Sets the MOSFET high temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_alarm">The _alarm.</param>
        /// <param name="_protection">The _protection.</param>
        /// <param name="_recovery">The _recovery.</param>
        /// <returns></returns>
        EmptyResponse SetMOSFETHighTemperature(byte _address,
            BatteryEnableDisable _control, Temperature _alarm, Temperature _protection, Temperature _recovery);

        /// <summary>
        /// Gets the MOSFET high temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        MOSFETTemperatureResponse GetMOSFETHighTemperature(byte _address);

        /// <summary>
        /// Sets the discharge overcurrent.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_dischargeProtection">The _dischargeProtection.</param>
        /// <param name="_dischargeDelay">The _dischargeDelay.</param>
        /// <returns></returns>
        EmptyResponse SetDischargeOvercurrent(byte _address, Amper _dischargeProtection, ushort _dischargeDelay);

        /// <summary>
        /// Gets the discharge overcurrent.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        DischargeOvercurrentResponse GetDischargeOvercurrent(byte _address);

        /// <summary>
        /// Sets the short circuit delay.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_delay">The _delay.</param>
        /// <returns></returns>
        EmptyResponse SetShortCircuitDelay(byte _address, ushort _delay);

        /// <summary>
        /// Gets the short circuit delay.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        DelayResponse GetShortCircuitDelay(byte _address);

        /// <summary>
        /// Sets the ambient temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_control">The _control.</param>
        /// <param name="_ambientLowAlarm">The _ambientLowAlarm.</param>
        /// <param name="_environmentalLowProtection">The _environmentalLowProtection.</param>
        /// <param name="_environmentalLowRecovery">The _environmentalLowRecovery.</param>
        /// <param name="_ambientHighAlarm">The _ambientHighAlarm.</param>
        /// <param name="_environmentalHighProtection">The _environmentalHighProtection.</param>
        /// <param name="_environmentalHighRecovery">The _environmentalHighRecovery.</param>
        /// <returns></returns>
        EmptyResponse SetAmbientTemperature(byte _address,
            BatteryEnableDisable _control, Temperature _ambientLowAlarm, Temperature _environmentalLowProtection, Temperature _environmentalLowRecovery,
            Temperature _ambientHighAlarm, Temperature _environmentalHighProtection, Temperature _environmentalHighRecovery);

        /// <summary>
        /// Gets the ambient temperature.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        AmbientTemperatureResponse GetAmbientTemperature(byte _address);

        /// <summary>
        /// Gets the current limiting.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <returns></returns>
        WholeAmperResponse GetCurrentLimiting(byte _address);

        /// <summary>
        /// Sets the current limiting.
        /// </summary>
        /// <param name="_address">The _address.</param>
        /// <param name="_value">The _value.</param>
        /// <returns></returns>
        EmptyResponse SetCurrentLimiting(byte _address, Amper _value);
        
    }
}
