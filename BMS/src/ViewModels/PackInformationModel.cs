/*
 * Holds one snapshot of a battery pack's readings and states for display: pack voltage and
 * current, capacities, SOC and SOH percentages, fifteen cell voltages, six temperatures, per-cell
 * and per-sensor alarm levels, balancing flags, on/off flags and status labels looked up through
 * ResourceHelper. Data arrives by three routes. The history constructor feeds a HistoryResponse
 * through RefreshInfo and RefreshStates. RefreshData feeds live analog readings through
 * RefreshInfo and then derives SOH. RefreshAlarmData copies alarm levels and control flags and
 * then calls RefreshStates. RefreshInfo and GetCellVoltage share scratch min/max fields that must
 * be reset before the fifteen cell lookups and read only after them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BMS.ViewModels
{
    /// <summary>
    /// Instances are filled piece by piece. A value that the latest refresh does not supply keeps
    /// whatever it held before, so which properties are current depends on which refresh methods
    /// have run on this instance. Every property except the three joined strings writes through the
    /// inherited SetProperty, and IDataErrorInfo answers come from ValidationHelper.
    /// </summary>
    public class PackInformationModel : NotifyPropertyChangedBase, IDataErrorInfo
    {
        /// <summary>
        /// Set only by the history constructor. It stays null for instances built with the
        /// parameterless constructor, and Copy does not carry it over.
        /// </summary>
        private int? index;

        /// <summary>
        /// Taken from the response time in the history constructor and from the local clock in
        /// RefreshData; RefreshAlarmData leaves it unchanged.
        /// </summary>
        private DateTime? dateTime;

        /// <summary>
        /// Stores the raw Value of the pack voltage reading with no unit conversion.
        /// </summary>
        private decimal packVoltage;

        /// <summary>
        /// The sign of this value alone decides Charging and Discharging in RefreshInfo.
        /// </summary>
        private decimal packCurrent;

        /// <summary>
        /// Whole-number percentage from remaining over full capacity, computed in RefreshInfo and
        /// not clamped.
        /// </summary>
        private int soc;

        /// <summary>
        /// Computed only in RefreshData and clamped there to 0..100; other paths leave it
        /// unchanged.
        /// </summary>
        private int soh;

        /// <summary>
        /// Holds the ToMilliAH conversion of the remaining capacity, while SOC is computed from the
        /// raw Value of the same reading.
        /// </summary>
        private int remainCapacity;

        /// <summary>
        /// Holds the ToMilliAH conversion of the full capacity; SOC and SOH use its raw Value
        /// instead.
        /// </summary>
        private int fullCapacity;

        private int batteryCycle;

        /// <summary>
        /// Voltages for cells 1 to 15, each taken from MilliVoltage.Value under a 1-based byte key.
        /// A cell absent from the dictionary reads 0.
        /// </summary>
        private int cellVoltage1;

        private int cellVoltage2;

        private int cellVoltage3;

        private int cellVoltage4;

        private int cellVoltage5;

        private int cellVoltage6;

        private int cellVoltage7;

        private int cellVoltage8;

        private int cellVoltage9;

        private int cellVoltage10;

        private int cellVoltage11;

        private int cellVoltage12;

        private int cellVoltage13;

        private int cellVoltage14;

        private int cellVoltage15;

        /// <summary>
        /// Published extremes over the cells present in the last RefreshInfo. The cell indices are
        /// the 1-based dictionary keys, or 0 when no cell qualified.
        /// </summary>
        private int maxVoltage;

        private int maxVoltageCellIndex;

        private int minVoltage;

        private int minVoltageCellIndex;

        /// <summary>
        /// Scratch accumulators that GetCellVoltage updates as a side effect during RefreshInfo.
        /// They mean nothing outside that call, and Copy does not copy them.
        /// </summary>
        private int maxVoltageTemp;

        private int maxVoltageCellIndexTemp;

        private int minVoltageTemp;

        private int minVoltageCellIndexTemp;

        /// <summary>
        /// MaxVoltage minus MinVoltage; for example 3350 - 3280 = 70.
        /// </summary>
        private int voltageDiff;

        /// <summary>
        /// Readings for sensors 1 to 6. A missing sensor reads 0, which looks the same as a real
        /// reading of zero.
        /// </summary>
        private decimal temperature1;

        private decimal temperature2;

        private decimal temperature3;

        private decimal temperature4;

        private decimal temperature5;

        private decimal temperature6;


        /// <summary>
        /// Pack-level alarm levels copied directly from PackAlarmInformation in RefreshAlarmData.
        /// </summary>
        private Logic.Models.BatteryAlarm packVoltageAlarm;

        private Logic.Models.BatteryAlarm packChargingCurrentAlarm;

        private Logic.Models.BatteryAlarm packDischargingCurrentAlarm;

        /// <summary>
        /// Per-cell alarm levels. A cell key missing from the alarm dictionary becomes
        /// BatteryAlarm.NORMAL.
        /// </summary>
        private Logic.Models.BatteryAlarm cellVoltageAlarm1;

        private Logic.Models.BatteryAlarm cellVoltageAlarm2;

        private Logic.Models.BatteryAlarm cellVoltageAlarm3;

        private Logic.Models.BatteryAlarm cellVoltageAlarm4;

        private Logic.Models.BatteryAlarm cellVoltageAlarm5;

        private Logic.Models.BatteryAlarm cellVoltageAlarm6;

        private Logic.Models.BatteryAlarm cellVoltageAlarm7;

        private Logic.Models.BatteryAlarm cellVoltageAlarm8;

        private Logic.Models.BatteryAlarm cellVoltageAlarm9;

        private Logic.Models.BatteryAlarm cellVoltageAlarm10;

        private Logic.Models.BatteryAlarm cellVoltageAlarm11;

        private Logic.Models.BatteryAlarm cellVoltageAlarm12;

        private Logic.Models.BatteryAlarm cellVoltageAlarm13;

        private Logic.Models.BatteryAlarm cellVoltageAlarm14;

        private Logic.Models.BatteryAlarm cellVoltageAlarm15;



        /// <summary>
        /// Per-cell balancing flags from EquilibriumStates; false when the cell key is absent.
        /// </summary>
        private bool cellEquilibriumState1;

        private bool cellEquilibriumState2;

        private bool cellEquilibriumState3;

        private bool cellEquilibriumState4;

        private bool cellEquilibriumState5;

        private bool cellEquilibriumState6;

        private bool cellEquilibriumState7;

        private bool cellEquilibriumState8;

        private bool cellEquilibriumState9;

        private bool cellEquilibriumState10;

        private bool cellEquilibriumState11;

        private bool cellEquilibriumState12;

        private bool cellEquilibriumState13;

        private bool cellEquilibriumState14;

        private bool cellEquilibriumState15;

        /// <summary>
        /// Per-sensor temperature alarm levels, defaulting to BatteryAlarm.NORMAL for absent sensor
        /// keys.
        /// </summary>
        private Logic.Models.BatteryAlarm temperatureAlarm1;

        private Logic.Models.BatteryAlarm temperatureAlarm2;

        private Logic.Models.BatteryAlarm temperatureAlarm3;

        private Logic.Models.BatteryAlarm temperatureAlarm4;

        private Logic.Models.BatteryAlarm temperatureAlarm5;

        private Logic.Models.BatteryAlarm temperatureAlarm6;

        /// <summary>
        /// Derived from the sign of PackCurrent, so Charging and Discharging are never both true
        /// and are both false at zero current.
        /// </summary>
        private bool charging;

        private bool discharging;

        /// <summary>
        /// Switch-state flags rebuilt by every RefreshStates call from IndicationStatus.
        /// </summary>
        private bool chargingOn;

        private bool dischargingOn;

        private bool chgLimitOn;

        private bool heaterOn;

        private bool acIn;

        private bool fully;

        /// <summary>
        /// Function-enable flags from ControlStatus. Only RefreshAlarmData sets them.
        /// </summary>
        private bool audioAlarmOn;

        private bool lightAlarmOn;

        private bool limitOn;

        /// <summary>
        /// RefreshStates replaces each list with a new one and never edits the old one. All three
        /// are null until RefreshStates first runs.
        /// </summary>
        private List<string> alarmStatuses;

        private List<string> protectStatuses;

        private List<string> faultStatuses;

        /// <summary>
        /// Leaves every field at its default, including null status lists. Copy uses this
        /// constructor and then fills values through its object initializer.
        /// </summary>
        public PackInformationModel()
        {
        }

        /// <summary>
        /// The response is passed to both RefreshInfo and RefreshStates, so it must serve as both
        /// IInfoStatus and IStatuses. SOH, the alarm levels, the balancing flags and the
        /// ControlStatus flags are not touched here and keep their default values.
        /// </summary>
        public PackInformationModel(int index, Logic.Models.HistoryResponse response)
        {
            Index = index;
            DateTime = response.Time;
            // The two refreshes write separate sets of properties, so neither depends on the
            // other's results.
            RefreshInfo(response);
            RefreshStates(response);
        }

        /// <summary>
        /// Explicit IDataErrorInfo members. The object-level error and the per-property error for
        /// columnName are both delegated to ValidationHelper, which receives this instance.
        /// </summary>
        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        /// <summary>
        /// Fills the readings, the capacities and SOC, scans the fifteen cells for voltage
        /// extremes, and reads the six temperatures. Steps that use the scratch min/max fields run
        /// in a fixed order: reset, scan, fix up the sentinel, publish, then compute the
        /// difference.
        /// </summary>
        private void RefreshInfo(Logic.Models.IInfoStatus data)
        {
            PackVoltage = data.PackTotalVoltage.Value;
            PackCurrent = data.PackCurrent.Value;
            // Zero current makes both flags false; for example -2.5 gives Discharging true and
            // Charging false.
            Charging = PackCurrent > 0;
            Discharging = PackCurrent < 0;
            RemainCapacity = data.PackRemainingCapacity.ToMilliAH();
            FullCapacity = data.PackFullCapacity.ToMilliAH();
            // A zero full capacity gives 0 instead of dividing by zero. When remaining equals full
            // the result is 100. The value is not clamped, so remaining above full gives more than
            // 100.
            SOC = (data.PackFullCapacity.Value == 0 ? 0 : Convert.ToInt32(data.PackRemainingCapacity.Value / data.PackFullCapacity.Value * 100));
            BatteryCycle = data.ChargeDischargeCycles;
            // The accumulators must be reset before the GetCellVoltage calls below. Max starts at
            // 0 and min at int.MaxValue, so the first present cell always becomes the minimum, and
            // also the maximum if its value is positive.
            maxVoltageTemp = 0;
            maxVoltageCellIndexTemp = 0;
            minVoltageTemp = int.MaxValue;
            minVoltageCellIndexTemp = 0;
            // Cells are read in index order 1 to 15. GetCellVoltage compares strictly, so a tie
            // keeps the lower-numbered cell. Example: cells {1:3300, 2:3350, 3:3280, 4:3350} give
            // max 3350 at cell 2, min 3280 at cell 3, and a difference of 70.
            CellVoltage1 = GetCellVoltage(data.CellsVoltage, 1);
            CellVoltage2 = GetCellVoltage(data.CellsVoltage, 2);
            CellVoltage3 = GetCellVoltage(data.CellsVoltage, 3);
            CellVoltage4 = GetCellVoltage(data.CellsVoltage, 4);
            CellVoltage5 = GetCellVoltage(data.CellsVoltage, 5);
            CellVoltage6 = GetCellVoltage(data.CellsVoltage, 6);
            CellVoltage7 = GetCellVoltage(data.CellsVoltage, 7);
            CellVoltage8 = GetCellVoltage(data.CellsVoltage, 8);
            CellVoltage9 = GetCellVoltage(data.CellsVoltage, 9);
            CellVoltage10 = GetCellVoltage(data.CellsVoltage, 10);
            CellVoltage11 = GetCellVoltage(data.CellsVoltage, 11);
            CellVoltage12 = GetCellVoltage(data.CellsVoltage, 12);
            CellVoltage13 = GetCellVoltage(data.CellsVoltage, 13);
            CellVoltage14 = GetCellVoltage(data.CellsVoltage, 14);
            CellVoltage15 = GetCellVoltage(data.CellsVoltage, 15);
            // If no cell key from 1 to 15 was present, min still holds the int.MaxValue sentinel.
            // Setting it to 0 makes MinVoltage, MaxVoltage and VoltageDiff all 0, instead of
            // publishing the sentinel and a huge negative difference.
            if (minVoltageTemp == int.MaxValue)
                minVoltageTemp = 0;
            // These are published only after all fifteen cells have been scanned; moving them
            // earlier would publish partial extremes.
            MaxVoltage = maxVoltageTemp;
            MaxVoltageCellIndex = maxVoltageCellIndexTemp;
            MinVoltage = minVoltageTemp;
            MinVoltageCellIndex = minVoltageCellIndexTemp;
            // Reads the two properties just set, so it must stay after them.
            VoltageDiff = MaxVoltage - MinVoltage;
            // Temperatures take no part in the min/max tracking; GetTemperature has no side
            // effects.
            Temperature1 = GetTemperature(data.Temperatures, 1);
            Temperature2 = GetTemperature(data.Temperatures, 2);
            Temperature3 = GetTemperature(data.Temperatures, 3);
            Temperature4 = GetTemperature(data.Temperatures, 4);
            Temperature5 = GetTemperature(data.Temperatures, 5);
            Temperature6 = GetTemperature(data.Temperatures, 6);
        }

        /// <summary>
        /// Rebuilds the switch flags and the three status lists from one status snapshot. Each list
        /// is built locally in a fixed check order and assigned only when complete, so every call
        /// publishes new List instances. Labels are fetched from ResourceHelper.GetResourceSafe by
        /// key.
        /// </summary>
        private void RefreshStates(Logic.Models.IStatuses data)
        {
            // Each flag is true only for the exact ON value; any other enum value counts as off.
            ChargingOn = data.IndicationStatus.Cfet == Logic.Models.BatteryOnOff.ON;
            DischargingOn = data.IndicationStatus.Dfet == Logic.Models.BatteryOnOff.ON;
            CHGLimitOn = data.IndicationStatus.CurrentLimiting == Logic.Models.BatteryOnOff.ON;
            HeaterOn = data.IndicationStatus.HeatingFilm == Logic.Models.BatteryOnOff.ON;
            // AcIn is compared against EFFECTIVE, which belongs to a different enum from the
            // ON/OFF flags above.
            AcIn = data.IndicationStatus.AcIn == Logic.Models.BatteryEffectiveNormal.EFFECTIVE;
            // Fully comes from a protection bit in ProtectionStatus2, not from capacity or SOC.
            Fully = data.ProtectionStatus2.Fully == Logic.Models.BatteryProtectionStatus.PROTECTION;
            // Protection labels appear in the order of these checks, whatever order the bits are
            // set in.
            List<string> protectStatuses = new List<string>();
            if (data.ProtectionStatus1.ChargeHighVoltage == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("Charger OVP"));
            // A short-circuit protection bit is reported as SCP only when
            // ReverseConnectionOfCharger is NORMAL. Any other value reports it as Charger
            // Inversed, so this one bit yields exactly one of the two labels.
            if (data.ProtectionStatus1.ShortCircuit == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(data.IndicationStatus.ReverseConnectionOfCharger == Logic.Models.BatteryReverseNormal.NORMAL ? ResourceHelper.GetResourceSafe("SCP") : ResourceHelper.GetResourceSafe("Charger Inversed"));
            if (data.ProtectionStatus1.DischargeOvercurrent == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("DSG OCP"));
            if (data.ProtectionStatus1.ChargingOvercurrent == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("CHG OCP"));
            if (data.ProtectionStatus1.TotalUndervoltage == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("Pack UVP"));
            if (data.ProtectionStatus1.TotalPressureOverVoltage == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("Pack OVP"));
            if (data.ProtectionStatus1.BatteryUndervoltage == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("Cell UVP"));
            if (data.ProtectionStatus1.BatteryOverVoltage == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("Cell OVP"));
            if (data.ProtectionStatus2.EnvironmentalLowTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("ENV UTP"));
            if (data.ProtectionStatus2.EnvironmentalHighTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("ENV OTP"));
            if (data.ProtectionStatus2.MosHighTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("MOS OTP"));
            if (data.ProtectionStatus2.BatteryDischargeLowTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("DSG UTP"));
            if (data.ProtectionStatus2.BatteryChargingLowTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("CHG UTP"));
            if (data.ProtectionStatus2.BatteryDischargeHighTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("DSG OTP"));
            if (data.ProtectionStatus2.BatteryChargingHighTemperature == Logic.Models.BatteryProtectionStatus.PROTECTION)
                protectStatuses.Add(ResourceHelper.GetResourceSafe("CHG OTP"));
            // Fault labels are added only for fields equal to BatteryFailure.FAILURE, in this
            // fixed order.
            List<string> faultStatuses = new List<string>();
            if (data.FaultStatus.HeatingFilm == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("Heater Fault"));
            if (data.FaultStatus.CCB == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("CCB Fault"));
            if (data.FaultStatus.Sampling == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("Sampling Fault"));
            if (data.FaultStatus.BatteryCells == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("Cell Fault"));
            if (data.FaultStatus.TemperatureSensor == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("NTC Fault"));
            if (data.FaultStatus.DischargeMOS == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("DSG MOS Fault"));
            if (data.FaultStatus.ChargeMOS == Logic.Models.BatteryFailure.FAILURE)
                faultStatuses.Add(ResourceHelper.GetResourceSafe("CHG MOS Fault"));
            // Alarm labels are added only for fields equal to BatteryAlarmState.ALARM, AlarmState1
            // checks before AlarmState2.
            List<string> alarmStatuses = new List<string>();
            if (data.AlarmState1.DischargeOvercurrent == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("DSG OC"));
            if (data.AlarmState1.ChargeOvercurrent == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("CHG OC"));
            if (data.AlarmState1.TotalUnderVoltage == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("Pack UV"));
            if (data.AlarmState1.TotalOverVoltage == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("Pack OV"));
            if (data.AlarmState1.BatteryUndervoltage == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("Cell UV"));
            if (data.AlarmState1.BatteryOverVoltage == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("Cell OV"));
            if (data.AlarmState2.LowPower == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("SOC Low"));
            if (data.AlarmState2.MosHighTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("MOS OT"));
            if (data.AlarmState2.AmbientLowTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("ENV UT"));
            if (data.AlarmState2.AmbientHighTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("ENV OT"));
            if (data.AlarmState2.BatteryDischargeLowTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("DSG UT"));
            if (data.AlarmState2.BatteryChargingLowTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("CHG UT"));
            if (data.AlarmState2.BatteryDischargeHighTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("DSG OT"));
            if (data.AlarmState2.BatteryChargingHighTemperature == Logic.Models.BatteryAlarmState.ALARM)
                alarmStatuses.Add(ResourceHelper.GetResourceSafe("CHG OT"));
            // The lists are published before the strings below because the strings read them back
            // through these properties.
            AlarmStatuses = alarmStatuses;
            ProtectStatuses = protectStatuses;
            FaultStatuses = faultStatuses;
            // An empty list becomes the NONE resource. Otherwise the labels are joined with a bare
            // comma and no space, so two alarms give "first,second". These three strings are plain
            // auto-properties, so the assignments skip SetProperty.
            AlarmStr = AlarmStatuses.Count == 0 ? ResourceHelper.GetResourceSafe("NONE") : string.Join(",", AlarmStatuses);
            ProtectStr = ProtectStatuses.Count == 0 ? ResourceHelper.GetResourceSafe("NONE") : string.Join(",", ProtectStatuses);
            FaultStr = FaultStatuses.Count == 0 ? ResourceHelper.GetResourceSafe("NONE") : string.Join(",", FaultStatuses);
        }

        /// <summary>
        /// Live-reading path: stamps the local time, runs RefreshInfo, then derives SOH from full
        /// over design capacity. It does not call RefreshStates, so the flags, lists and strings
        /// keep their values from the last RefreshAlarmData or constructor.
        /// </summary>
        internal void RefreshData(Logic.Models.PackAnalogQuantityPack data)
        {
            // System.DateTime is written out because, inside this class, DateTime names the
            // nullable property rather than the type.
            DateTime = System.DateTime.Now;
            RefreshInfo(data);
            // A zero design capacity gives 0 instead of dividing by zero. For example, full equal
            // to design gives 100, and full at twice design gives 200, which the clamp below cuts
            // to 100.
            var soh = data.PackDesignCapacity.Value == 0 ? 0 : Convert.ToInt32(data.PackFullCapacity.Value / data.PackDesignCapacity.Value * 100);
            // With a nonzero design capacity and fewer than 10 cycles, the computed ratio is
            // discarded and 100 is used; from 10 cycles on, the ratio stands. A zero design
            // capacity skips this override and stays 0.
            if (data.PackDesignCapacity.Value != 0 && data.ChargeDischargeCycles < 10)
            {
                soh = 100;
            }
            // Clamped into 0..100; a computed 120 becomes 100 and a negative value becomes 0.
            SOH = Math.Max(0, Math.Min(100, soh));
        }

        /// <summary>
        /// Alarm path: copies pack, cell and sensor alarm levels, balancing flags and control
        /// flags, then runs RefreshStates on the same object, so data must also serve as IStatuses.
        /// Readings, DateTime and SOH are left untouched.
        /// </summary>
        internal void RefreshAlarmData(Logic.Models.PackAlarmInformation data)
        {
            PackVoltageAlarm = data.TotalVoltageAlarm;
            PackChargingCurrentAlarm = data.ChargingCurrentAlarm;
            PackDischargingCurrentAlarm = data.DischargingCurrentAlarm;
            // Absent cell keys fall back to NORMAL, so a pack that reports fewer than fifteen
            // cells shows the rest as normal.
            CellVoltageAlarm1 = GetCellVoltageAlarm(data, 1);
            CellVoltageAlarm2 = GetCellVoltageAlarm(data, 2);
            CellVoltageAlarm3 = GetCellVoltageAlarm(data, 3);
            CellVoltageAlarm4 = GetCellVoltageAlarm(data, 4);
            CellVoltageAlarm5 = GetCellVoltageAlarm(data, 5);
            CellVoltageAlarm6 = GetCellVoltageAlarm(data, 6);
            CellVoltageAlarm7 = GetCellVoltageAlarm(data, 7);
            CellVoltageAlarm8 = GetCellVoltageAlarm(data, 8);
            CellVoltageAlarm9 = GetCellVoltageAlarm(data, 9);
            CellVoltageAlarm10 = GetCellVoltageAlarm(data, 10);
            CellVoltageAlarm11 = GetCellVoltageAlarm(data, 11);
            CellVoltageAlarm12 = GetCellVoltageAlarm(data, 12);
            CellVoltageAlarm13 = GetCellVoltageAlarm(data, 13);
            CellVoltageAlarm14 = GetCellVoltageAlarm(data, 14);
            CellVoltageAlarm15 = GetCellVoltageAlarm(data, 15);
            // Sensors 1 to 6 use the same NORMAL fallback for absent keys.
            TemperatureAlarm1 = GetTemperatureAlarm(data, 1);
            TemperatureAlarm2 = GetTemperatureAlarm(data, 2);
            TemperatureAlarm3 = GetTemperatureAlarm(data, 3);
            TemperatureAlarm4 = GetTemperatureAlarm(data, 4);
            TemperatureAlarm5 = GetTemperatureAlarm(data, 5);
            TemperatureAlarm6 = GetTemperatureAlarm(data, 6);

            // Absent cell keys read false, so unreported cells show as not balancing.
            CellEquilibriumState1 = GetCellEquilibriumState(data, 1);
            CellEquilibriumState2 = GetCellEquilibriumState(data, 2);
            CellEquilibriumState3 = GetCellEquilibriumState(data, 3);
            CellEquilibriumState4 = GetCellEquilibriumState(data, 4);
            CellEquilibriumState5 = GetCellEquilibriumState(data, 5);
            CellEquilibriumState6 = GetCellEquilibriumState(data, 6);
            CellEquilibriumState7 = GetCellEquilibriumState(data, 7);
            CellEquilibriumState8 = GetCellEquilibriumState(data, 8);
            CellEquilibriumState9 = GetCellEquilibriumState(data, 9);
            CellEquilibriumState10 = GetCellEquilibriumState(data, 10);
            CellEquilibriumState11 = GetCellEquilibriumState(data, 11);
            CellEquilibriumState12 = GetCellEquilibriumState(data, 12);
            CellEquilibriumState13 = GetCellEquilibriumState(data, 13);
            CellEquilibriumState14 = GetCellEquilibriumState(data, 14);
            CellEquilibriumState15 = GetCellEquilibriumState(data, 15);

            // Each flag is true only for ENABLE; any other value reads as disabled.
            AudioAlarmOn = data.ControlStatus.BuzzerAlarmFunction == Logic.Models.BatteryEnableDisable.ENABLE;
            LightAlarmOn = data.ControlStatus.LedAlarmFunction == Logic.Models.BatteryEnableDisable.ENABLE;
            LimitOn = data.ControlStatus.ChargingCurrentLimitingFunction == Logic.Models.BatteryEnableDisable.ENABLE;

            // RefreshStates runs last and replaces all three status lists and their joined
            // strings.
            RefreshStates(data);
        }

        /// <summary>
        /// Returns the Value for a 1-based byte key, or 0 when the key is absent. As a side effect
        /// it folds each present value into the scratch min/max fields, so it only makes sense
        /// between the reset and publish steps in RefreshInfo. Absent cells never affect the
        /// extremes.
        /// </summary>
        private int GetCellVoltage(Dictionary<byte, Logic.Models.MilliVoltage> cellsVoltage, byte index)
        {
            if (cellsVoltage.TryGetValue(index, out Logic.Models.MilliVoltage value))
            {
                // Strict less-than, so a later cell with an equal value does not take the minimum
                // index.
                if (minVoltageTemp > value.Value)
                {
                    minVoltageTemp = value.Value;
                    minVoltageCellIndexTemp = index;
                }
                // Strict greater-than against a start of 0. A present value of 0 or below never
                // becomes the maximum, so the max index stays 0 if no cell is positive.
                if (maxVoltageTemp < value.Value)
                {
                    maxVoltageTemp = value.Value;
                    maxVoltageCellIndexTemp = index;
                }
                return value.Value;
            }
            return 0;
        }

        /// <summary>
        /// Returns the reading for a 1-based sensor key, or 0 when the key is absent. Unlike
        /// GetCellVoltage it keeps no running state.
        /// </summary>
        private decimal GetTemperature(Dictionary<byte, Logic.Models.Temperature> temperatures, byte index)
        {
            if (temperatures.TryGetValue(index, out Logic.Models.Temperature value))
            {
                return value.Value;
            }
            return 0;
        }

        /// <summary>
        /// Looks up the cell's alarm level in data.CellsVoltage, falling back to NORMAL when the
        /// key is absent.
        /// </summary>
        private Logic.Models.BatteryAlarm GetCellVoltageAlarm(Logic.Models.PackAlarmInformation data, byte index)
        {
            if (data.CellsVoltage.TryGetValue(index, out Logic.Models.BatteryAlarm value))
            {
                return value;
            }
            return Logic.Models.BatteryAlarm.NORMAL;
        }

        /// <summary>
        /// Looks up the sensor's alarm level in data.TemperatureAlarms, falling back to NORMAL when
        /// the key is absent.
        /// </summary>
        private Logic.Models.BatteryAlarm GetTemperatureAlarm(Logic.Models.PackAlarmInformation data, byte index)
        {
            if (data.TemperatureAlarms.TryGetValue(index, out Logic.Models.BatteryAlarm value))
            {
                return value;
            }
            return Logic.Models.BatteryAlarm.NORMAL;
        }

        /// <summary>
        /// Looks up the cell's balancing flag in data.EquilibriumStates, falling back to false when
        /// the key is absent.
        /// </summary>
        private bool GetCellEquilibriumState(Logic.Models.PackAlarmInformation data, byte index)
        {
            if (data.EquilibriumStates.TryGetValue(index, out bool value))
            {
                return value;
            }
            return false;
        }

        /// <summary>
        /// Nullable so that instances not built from history, including copies, can carry no index.
        /// </summary>
        public int? Index
        {
            get => index;
            set => SetProperty(ref index, value);
        }

        /// <summary>
        /// Property name matches the System type, which is why RefreshData writes System.DateTime
        /// out in full.
        /// </summary>
        public DateTime? DateTime
        {
            get => dateTime;
            set => SetProperty(ref dateTime, value);
        }

        /// <summary>
        /// The attribute ties this property to the named static method on
        /// PackInformationModelValidator. Each validated property names its own method, so renaming
        /// a property means updating the nameof reference as well.
        /// </summary>
        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidatePackVoltage))]
        public decimal PackVoltage
        {
            get => packVoltage;
            set => SetProperty(ref packVoltage, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidatePackCurrent))]
        public decimal PackCurrent
        {
            get => packCurrent;
            set => SetProperty(ref packCurrent, value);
        }

        /// <summary>
        /// Whole percent that can go above 100, because RefreshInfo does not clamp it.
        /// </summary>
        public int SOC
        {
            get => soc;
            set => SetProperty(ref soc, value);
        }

        /// <summary>
        /// Always within 0..100 once RefreshData has run; 0 before that.
        /// </summary>
        public int SOH
        {
            get => soh;
            set => SetProperty(ref soh, value);
        }

        public int RemainCapacity
        {
            get => remainCapacity;
            set => SetProperty(ref remainCapacity, value);
        }

        public int FullCapacity
        {
            get => fullCapacity;
            set => SetProperty(ref fullCapacity, value);
        }

        public int BatteryCycle
        {
            get => batteryCycle;
            set => SetProperty(ref batteryCycle, value);
        }

        /// <summary>
        /// Each of cells 1 to 15 has its own validator method. Adding a cell means adding a field,
        /// a property, a validator method, a GetCellVoltage call in RefreshInfo and a line in Copy.
        /// </summary>
        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage1))]
        public int CellVoltage1
        {
            get => cellVoltage1;
            set => SetProperty(ref cellVoltage1, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage2))]
        public int CellVoltage2
        {
            get => cellVoltage2;
            set => SetProperty(ref cellVoltage2, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage3))]
        public int CellVoltage3
        {
            get => cellVoltage3;
            set => SetProperty(ref cellVoltage3, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage4))]
        public int CellVoltage4
        {
            get => cellVoltage4;
            set => SetProperty(ref cellVoltage4, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage5))]
        public int CellVoltage5
        {
            get => cellVoltage5;
            set => SetProperty(ref cellVoltage5, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage6))]
        public int CellVoltage6
        {
            get => cellVoltage6;
            set => SetProperty(ref cellVoltage6, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage7))]
        public int CellVoltage7
        {
            get => cellVoltage7;
            set => SetProperty(ref cellVoltage7, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage8))]
        public int CellVoltage8
        {
            get => cellVoltage8;
            set => SetProperty(ref cellVoltage8, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage9))]
        public int CellVoltage9
        {
            get => cellVoltage9;
            set => SetProperty(ref cellVoltage9, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage10))]
        public int CellVoltage10
        {
            get => cellVoltage10;
            set => SetProperty(ref cellVoltage10, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage11))]
        public int CellVoltage11
        {
            get => cellVoltage11;
            set => SetProperty(ref cellVoltage11, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage12))]
        public int CellVoltage12
        {
            get => cellVoltage12;
            set => SetProperty(ref cellVoltage12, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage13))]
        public int CellVoltage13
        {
            get => cellVoltage13;
            set => SetProperty(ref cellVoltage13, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage14))]
        public int CellVoltage14
        {
            get => cellVoltage14;
            set => SetProperty(ref cellVoltage14, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateCellVoltage15))]
        public int CellVoltage15
        {
            get => cellVoltage15;
            set => SetProperty(ref cellVoltage15, value);
        }

        /// <summary>
        /// 0 when no cell was present or none was positive.
        /// </summary>
        public int MaxVoltage
        {
            get => maxVoltage;
            set => SetProperty(ref maxVoltage, value);
        }

        /// <summary>
        /// The 1-based key of the first cell holding the maximum, or 0 when none qualified.
        /// </summary>
        public int MaxVoltageCellIndex
        {
            get => maxVoltageCellIndex;
            set => SetProperty(ref maxVoltageCellIndex, value);
        }

        public int MinVoltage
        {
            get => minVoltage;
            set => SetProperty(ref minVoltage, value);
        }

        /// <summary>
        /// The 1-based key of the first cell holding the minimum, or 0 when no cell was present.
        /// </summary>
        public int MinVoltageCellIndex
        {
            get => minVoltageCellIndex;
            set => SetProperty(ref minVoltageCellIndex, value);
        }

        public int VoltageDiff
        {
            get => voltageDiff;
            set => SetProperty(ref voltageDiff, value);
        }

        /// <summary>
        /// Temperatures are validated per sensor through their own named methods on
        /// PackInformationModelValidator.
        /// </summary>
        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateTemperature1))]
        public decimal Temperature1
        {
            get => temperature1;
            set => SetProperty(ref temperature1, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateTemperature2))]
        public decimal Temperature2
        {
            get => temperature2;
            set => SetProperty(ref temperature2, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateTemperature3))]
        public decimal Temperature3
        {
            get => temperature3;
            set => SetProperty(ref temperature3, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateTemperature4))]
        public decimal Temperature4
        {
            get => temperature4;
            set => SetProperty(ref temperature4, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateTemperature5))]
        public decimal Temperature5
        {
            get => temperature5;
            set => SetProperty(ref temperature5, value);
        }

        [CustomValidation(typeof(PackInformationModelValidator), nameof(PackInformationModelValidator.ValidateTemperature6))]
        public decimal Temperature6
        {
            get => temperature6;
            set => SetProperty(ref temperature6, value);
        }

        /// <summary>
        /// Set only in RefreshAlarmData; the other paths leave it at its previous value.
        /// </summary>
        public Logic.Models.BatteryAlarm PackVoltageAlarm
        {
            get => packVoltageAlarm;
            set => SetProperty(ref packVoltageAlarm, value);
        }

        public Logic.Models.BatteryAlarm PackChargingCurrentAlarm
        {
            get => packChargingCurrentAlarm;
            set => SetProperty(ref packChargingCurrentAlarm, value);
        }

        public Logic.Models.BatteryAlarm PackDischargingCurrentAlarm
        {
            get => packDischargingCurrentAlarm;
            set => SetProperty(ref packDischargingCurrentAlarm, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm1
        {
            get => cellVoltageAlarm1;
            set => SetProperty(ref cellVoltageAlarm1, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm2
        {
            get => cellVoltageAlarm2;
            set => SetProperty(ref cellVoltageAlarm2, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm3
        {
            get => cellVoltageAlarm3;
            set => SetProperty(ref cellVoltageAlarm3, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm4
        {
            get => cellVoltageAlarm4;
            set => SetProperty(ref cellVoltageAlarm4, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm5
        {
            get => cellVoltageAlarm5;
            set => SetProperty(ref cellVoltageAlarm5, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm6
        {
            get => cellVoltageAlarm6;
            set => SetProperty(ref cellVoltageAlarm6, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm7
        {
            get => cellVoltageAlarm7;
            set => SetProperty(ref cellVoltageAlarm7, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm8
        {
            get => cellVoltageAlarm8;
            set => SetProperty(ref cellVoltageAlarm8, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm9
        {
            get => cellVoltageAlarm9;
            set => SetProperty(ref cellVoltageAlarm9, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm10
        {
            get => cellVoltageAlarm10;
            set => SetProperty(ref cellVoltageAlarm10, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm11
        {
            get => cellVoltageAlarm11;
            set => SetProperty(ref cellVoltageAlarm11, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm12
        {
            get => cellVoltageAlarm12;
            set => SetProperty(ref cellVoltageAlarm12, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm13
        {
            get => cellVoltageAlarm13;
            set => SetProperty(ref cellVoltageAlarm13, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm14
        {
            get => cellVoltageAlarm14;
            set => SetProperty(ref cellVoltageAlarm14, value);
        }

        public Logic.Models.BatteryAlarm CellVoltageAlarm15
        {
            get => cellVoltageAlarm15;
            set => SetProperty(ref cellVoltageAlarm15, value);
        }

        /// <summary>
        /// Reflects EquilibriumStates key 1 from the last RefreshAlarmData.
        /// </summary>
        public bool CellEquilibriumState1 
        { 
            get => cellEquilibriumState1;
            set => SetProperty(ref cellEquilibriumState1, value);
        }

        public bool CellEquilibriumState2 
        { 
            get => cellEquilibriumState2;
            set => SetProperty(ref cellEquilibriumState2, value);
        }

        public bool CellEquilibriumState3
        {
            get => cellEquilibriumState3;
            set => SetProperty(ref cellEquilibriumState3, value);
        }

        public bool CellEquilibriumState4
        {
            get => cellEquilibriumState4;
            set => SetProperty(ref cellEquilibriumState4, value);
        }

        public bool CellEquilibriumState5
        {
            get => cellEquilibriumState5;
            set => SetProperty(ref cellEquilibriumState5, value);
        }

        public bool CellEquilibriumState6
        {
            get => cellEquilibriumState6;
            set => SetProperty(ref cellEquilibriumState6, value);
        }

        public bool CellEquilibriumState7
        {
            get => cellEquilibriumState7;
            set => SetProperty(ref cellEquilibriumState7, value);
        }

        public bool CellEquilibriumState8
        {
            get => cellEquilibriumState8;
            set => SetProperty(ref cellEquilibriumState8, value);
        }

        public bool CellEquilibriumState9
        {
            get => cellEquilibriumState9;
            set => SetProperty(ref cellEquilibriumState9, value);
        }

        public bool CellEquilibriumState10
        {
            get => cellEquilibriumState10;
            set => SetProperty(ref cellEquilibriumState10, value);
        }

        public bool CellEquilibriumState11
        {
            get => cellEquilibriumState11;
            set => SetProperty(ref cellEquilibriumState11, value);
        }

        public bool CellEquilibriumState12
        {
            get => cellEquilibriumState12;
            set => SetProperty(ref cellEquilibriumState12, value);
        }

        public bool CellEquilibriumState13
        {
            get => cellEquilibriumState13;
            set => SetProperty(ref cellEquilibriumState13, value);
        }

        public bool CellEquilibriumState14
        {
            get => cellEquilibriumState14;
            set => SetProperty(ref cellEquilibriumState14, value);
        }

        public bool CellEquilibriumState15
        {
            get => cellEquilibriumState15;
            set => SetProperty(ref cellEquilibriumState15, value);
        }

        public Logic.Models.BatteryAlarm TemperatureAlarm1
        {
            get => temperatureAlarm1;
            set => SetProperty(ref temperatureAlarm1, value);
        }

        public Logic.Models.BatteryAlarm TemperatureAlarm2
        {
            get => temperatureAlarm2;
            set => SetProperty(ref temperatureAlarm2, value);
        }

        public Logic.Models.BatteryAlarm TemperatureAlarm3
        {
            get => temperatureAlarm3;
            set => SetProperty(ref temperatureAlarm3, value);
        }

        public Logic.Models.BatteryAlarm TemperatureAlarm4
        {
            get => temperatureAlarm4;
            set => SetProperty(ref temperatureAlarm4, value);
        }

        public Logic.Models.BatteryAlarm TemperatureAlarm5
        {
            get => temperatureAlarm5;
            set => SetProperty(ref temperatureAlarm5, value);
        }

        public Logic.Models.BatteryAlarm TemperatureAlarm6
        {
            get => temperatureAlarm6;
            set => SetProperty(ref temperatureAlarm6, value);
        }

        /// <summary>
        /// True only while PackCurrent is strictly positive.
        /// </summary>
        public bool Charging
        {
            get => charging;
            set => SetProperty(ref charging, value);
        }

        public bool Discharging
        {
            get => discharging;
            set => SetProperty(ref discharging, value);
        }

        public bool ChargingOn
        {
            get => chargingOn;
            set => SetProperty(ref chargingOn, value);
        }

        public bool DischargingOn
        {
            get => dischargingOn;
            set => SetProperty(ref dischargingOn, value);
        }

        public bool CHGLimitOn
        {
            get => chgLimitOn;
            set => SetProperty(ref chgLimitOn, value);
        }

        public bool HeaterOn
        {
            get => heaterOn;
            set => SetProperty(ref heaterOn, value);
        }

        public bool AcIn
        {
            get => acIn;
            set => SetProperty(ref acIn, value);
        }

        /// <summary>
        /// Mirrors the Fully protection bit rather than any capacity comparison.
        /// </summary>
        public bool Fully
        {
            get => fully;
            set => SetProperty(ref fully, value);
        }

        public bool AudioAlarmOn
        {
            get => audioAlarmOn;
            set => SetProperty(ref audioAlarmOn, value);
        }

        public bool LightAlarmOn
        {
            get => lightAlarmOn;
            set => SetProperty(ref lightAlarmOn, value);
        }

        public bool LimitOn
        {
            get => limitOn;
            set => SetProperty(ref limitOn, value);
        }

        /// <summary>
        /// Changes only when the whole list is replaced. Adding to the returned list in place skips
        /// SetProperty and leaves AlarmStr out of step.
        /// </summary>
        public List<string> AlarmStatuses
        {
            get => alarmStatuses;
            set => SetProperty(ref alarmStatuses, value);
        }

        public List<string> ProtectStatuses
        {
            get => protectStatuses;
            set => SetProperty(ref protectStatuses, value);
        }

        public List<string> FaultStatuses
        {
            get => faultStatuses;
            set => SetProperty(ref faultStatuses, value);
        }

        /// <summary>
        /// Plain auto-property with no SetProperty call. It stays in step with AlarmStatuses only
        /// because RefreshStates and Copy set both together.
        /// </summary>
        public string AlarmStr { get; set; }

        public string ProtectStr { get; set; }

        public string FaultStr { get; set; }

        /// <summary>
        /// Builds a separate snapshot through the parameterless constructor and an object
        /// initializer. Index is not carried over, so the copy's Index is null. The three status
        /// lists are cloned into new List instances, so later edits to one side do not reach the
        /// other. This needs the lists to be non-null, meaning RefreshStates must have run, because
        /// the List copy constructor throws on null. The scratch min/max fields are not copied.
        /// </summary>
        public PackInformationModel Copy()
        {
            return new PackInformationModel()
            {
                DateTime = DateTime,
                PackVoltage = PackVoltage,
                PackCurrent = PackCurrent,
                SOC = SOC,
                SOH = SOH,
                RemainCapacity = RemainCapacity,
                FullCapacity = FullCapacity,
                BatteryCycle = BatteryCycle,
                CellVoltage1 = CellVoltage1,
                CellVoltage2 = CellVoltage2,
                CellVoltage3 = CellVoltage3,
                CellVoltage4 = CellVoltage4,
                CellVoltage5 = CellVoltage5,
                CellVoltage6 = CellVoltage6,
                CellVoltage7 = CellVoltage7,
                CellVoltage8 = CellVoltage8,
                CellVoltage9 = CellVoltage9,
                CellVoltage10 = CellVoltage10,
                CellVoltage11 = CellVoltage11,
                CellVoltage12 = CellVoltage12,
                CellVoltage13 = CellVoltage13,
                CellVoltage14 = CellVoltage14,
                CellVoltage15 = CellVoltage15,
                MaxVoltage = MaxVoltage,
                MaxVoltageCellIndex = MaxVoltageCellIndex,
                MinVoltage = MinVoltage,
                MinVoltageCellIndex = MinVoltageCellIndex,
                VoltageDiff = VoltageDiff,
                Temperature1 = Temperature1,
                Temperature2 = Temperature2,
                Temperature3 = Temperature3,
                Temperature4 = Temperature4,
                Temperature5 = Temperature5,
                Temperature6 = Temperature6,

                PackVoltageAlarm = PackVoltageAlarm,
                PackChargingCurrentAlarm = PackChargingCurrentAlarm,
                PackDischargingCurrentAlarm = PackDischargingCurrentAlarm,
                CellVoltageAlarm1 = CellVoltageAlarm1,
                CellVoltageAlarm2 = CellVoltageAlarm2,
                CellVoltageAlarm3 = CellVoltageAlarm3,
                CellVoltageAlarm4 = CellVoltageAlarm4,
                CellVoltageAlarm5 = CellVoltageAlarm5,
                CellVoltageAlarm6 = CellVoltageAlarm6,
                CellVoltageAlarm7 = CellVoltageAlarm7,
                CellVoltageAlarm8 = CellVoltageAlarm8,
                CellVoltageAlarm9 = CellVoltageAlarm9,
                CellVoltageAlarm10 = CellVoltageAlarm10,
                CellVoltageAlarm11 = CellVoltageAlarm11,
                CellVoltageAlarm12 = CellVoltageAlarm12,
                CellVoltageAlarm13 = CellVoltageAlarm13,
                CellVoltageAlarm14 = CellVoltageAlarm14,
                CellVoltageAlarm15 = CellVoltageAlarm15,

                CellEquilibriumState1 = CellEquilibriumState1,
                CellEquilibriumState2 = CellEquilibriumState2,
                CellEquilibriumState3 = CellEquilibriumState3,
                CellEquilibriumState4 = CellEquilibriumState4,
                CellEquilibriumState5 = CellEquilibriumState5,
                CellEquilibriumState6 = CellEquilibriumState6,
                CellEquilibriumState7 = CellEquilibriumState7,
                CellEquilibriumState8 = CellEquilibriumState8,
                CellEquilibriumState9 = CellEquilibriumState9,
                CellEquilibriumState10 = CellEquilibriumState10,
                CellEquilibriumState11 = CellEquilibriumState11,
                CellEquilibriumState12 = CellEquilibriumState12,
                CellEquilibriumState13 = CellEquilibriumState13,
                CellEquilibriumState14 = CellEquilibriumState14,
                CellEquilibriumState15 = CellEquilibriumState15,

                TemperatureAlarm1 = TemperatureAlarm1,
                TemperatureAlarm2 = TemperatureAlarm2,
                TemperatureAlarm3 = TemperatureAlarm3,
                TemperatureAlarm4 = TemperatureAlarm4,
                TemperatureAlarm5 = TemperatureAlarm5,
                TemperatureAlarm6 = TemperatureAlarm6,

                Charging = Charging,
                Discharging = Discharging,
                ChargingOn = ChargingOn,
                DischargingOn = DischargingOn,
                CHGLimitOn = CHGLimitOn,
                HeaterOn = HeaterOn,
                AcIn = AcIn,
                Fully = Fully,
                AudioAlarmOn = AudioAlarmOn,
                LightAlarmOn = LightAlarmOn,
                LimitOn = LimitOn,
                AlarmStatuses = new List<string>(AlarmStatuses),
                ProtectStatuses = new List<string>(ProtectStatuses),
                FaultStatuses = new List<string>(FaultStatuses),
                AlarmStr = AlarmStr,
                ProtectStr = ProtectStr,
                FaultStr = FaultStr,
            };
        }
    }
}
