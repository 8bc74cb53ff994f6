/*
 * BatteryService turns each typed battery call into one request-and-reply exchange over a shared
 * driver. Every interface method picks a command byte and builds its payload by nesting
 * BatteryWriter calls. The payload goes to SendAndWaitForResponse, which wraps it in a Message
 * with the unit address and the LithiumIronBattery byte. Under one lock it writes the frame
 * through driverStore, reads the reply, and checks and decodes the reply into the requested
 * response type. The lock is the only shared state besides the driver and logger, so request/reply
 * pairs from different threads never overlap.
 */
using BMS.Abstractions;
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace BMS.Logic.Services
{
    /// <summary>
    /// Internal, so callers reach it only through IBatteryService. Every member in the region below
    /// is an explicit interface implementation, so none of them can be called on a
    /// BatteryService-typed reference.
    /// </summary>
    internal class BatteryService : IBatteryService
    {
        /// <summary>
        /// The one link used for every exchange. IsConnected, Write and Read all go through this
        /// same instance, so every command shares one port.
        /// </summary>
        private readonly IDriverStore driverStore;
        /// <summary>
        /// A private lock created per service instance. It covers the whole write, read and decode
        /// sequence, so a reply can only be consumed by the caller that sent the matching request.
        /// </summary>
        private readonly object lockObject;
        /// <summary>
        /// Every request built by the three-argument overload uses this value as the second Message
        /// argument, and every command in this class goes through that overload. Changing it
        /// changes every frame sent.
        /// </summary>
        public const byte LithiumIronBattery = 0x46;
        private readonly ILogger<BatteryService> logger;

        /// <summary>
        /// Only stores the dependencies and creates the lock. No I/O happens here, so the driver
        /// may still be closed until the first command is sent.
        /// </summary>
        public BatteryService(
            ILogger<BatteryService> logger,
            IDriverStore driverStore)
        {
            this.driverStore = driverStore;
            lockObject = new object();
            this.logger = logger;
        }

        /// <summary>
        /// Mirrors driverStore.IsOpen at the moment of the call. SendAndWaitForResponse uses it to
        /// decide whether to write.
        /// </summary>
        public bool IsConnected() => driverStore.IsOpen();

        /// <summary>
        /// Builds the request frame for the typed commands. A null payload becomes a fresh
        /// BatteryWriter.Create() list, so Message always receives a list. For example,
        /// GetNumberOfPacks(1) becomes new Message(1, 0x46, 0x90, Create()).
        /// </summary>
        private T SendAndWaitForResponse<T>(byte _address, byte _cid2, List<byte> _data = null) where T : BatteryResponse, new()
            => SendAndWaitForResponse<T>(new Message(_address, LithiumIronBattery, _cid2, _data ?? BatteryWriter.Create()));
        /// <summary>
        /// The new() constraint lets ReadResponse&lt;T&gt; construct the result. The
        /// BatteryResponse base supplies the Raw property set after decoding.
        /// </summary>
        private T SendAndWaitForResponse<T>(Message request) where T : BatteryResponse, new()
        {
            // The lock is held across the write, the blocking read and the parsing. A slow or
            // missing reply therefore holds up every other caller of this instance until Read
            // returns or throws.
            lock (lockObject)
            {
                // A failed write is logged and rethrown, so no reply is read for a request that
                // was not sent.
                try
                {
                    // The frame is written only when the driver reports itself open. The read
                    // below is outside this if, so it runs in both cases.
                    if (IsConnected())
                    {
                        logger.LogDebug($"request: {request}");
                        // The Message is serialised by GetDatas and copied into an array, because
                        // Write takes the whole frame at once.
                        driverStore.Write(request.GetDatas().ToArray());
                    }
                }
                catch (Exception e)
                {
                    logger.LogError(e.ToString());
                    throw;
                }

                // Read and parse are outside the try block. Exceptions from reading, CheckResponse
                // or ReadResponse reach the caller without the error log that write failures get.
                var response = driverStore.Read();
                logger.LogDebug($"{response}");
                // A second, empty Message acts as the parser. The reply elements are converted one
                // by one with Convert.ToByte and appended before any check runs.
                var parser = new Message();
                parser.Add(response.Select(b => Convert.ToByte(b)));
                // CheckResponse runs before ReadResponse<T>, so an exception it raises stops
                // decoding and no response object is created.
                parser.CheckResponse();
                logger.LogDebug($"response: {parser}");
                var batteryResponse = parser.ReadResponse<T>();

                // Raw is set after decoding and keeps the reply exactly as Read returned it,
                // before byte conversion. Callers can inspect the original data next to the
                // decoded fields.
                batteryResponse.Raw = response;
                logger.LogDebug($"{batteryResponse}");
                return batteryResponse;
            }
        }

        #region IBatteryService implementation
        /// <summary>
        /// Sends command 0x42 with a payload holding only the pack selector written by AddPack. The
        /// reply is decoded as PackAnalogQuantityResponse.
        /// </summary>
        PackAnalogQuantityResponse IBatteryService.GetPackAnalogQuantity(byte _address, BatteryPack _pack)
            => SendAndWaitForResponse<PackAnalogQuantityResponse>(_address, 0x42, BatteryWriter.AddPack(BatteryWriter.Create(), _pack));

        /// <summary>
        /// Same payload shape as the analog query, but with command 0x44 and an alarm response
        /// type.
        /// </summary>
        PackAlarmResponse IBatteryService.GetPackAlarm(byte _address, BatteryPack _pack)
            => SendAndWaitForResponse<PackAlarmResponse>(_address, 0x44, BatteryWriter.AddPack(BatteryWriter.Create(), _pack));

        /// <summary>
        /// Sends no arguments. The overload supplies an empty payload, so the frame carries only
        /// the address, the 0x46 byte and 0x90.
        /// </summary>
        NumberOfPacksResponse IBatteryService.GetNumberOfPacks(byte _address)
            => SendAndWaitForResponse<NumberOfPacksResponse>(_address, 0x90);

        /// <summary>
        /// The command value is written by AddCommand. The reply is decoded as EmptyResponse, so
        /// only the checks in CheckResponse and ReadResponse apply to it.
        /// </summary>
        EmptyResponse IBatteryService.ControlCommand(byte _address, BatteryCommand _command)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0x99, BatteryWriter.AddCommand(BatteryWriter.Create(), _command));

        /// <summary>
        /// The payload is one value from AddBool. This method and the discharge variant differ only
        /// in command byte, 0x9A versus 0x9B.
        /// </summary>
        IndicationStatus IBatteryService.ChargeMOSFETControl(byte _address, bool _turnOn)
            => SendAndWaitForResponse<IndicationStatus>(_address, 0x9A, BatteryWriter.AddBool(BatteryWriter.Create(), _turnOn));

        IndicationStatus IBatteryService.DischargeMOSFETControl(byte _address, bool _turnOn)
            => SendAndWaitForResponse<IndicationStatus>(_address, 0x9B, BatteryWriter.AddBool(BatteryWriter.Create(), _turnOn));

        /// <summary>
        /// Carries no payload, like the other zero-argument commands that use the empty default
        /// list.
        /// </summary>
        EmptyResponse IBatteryService.Shutdown(byte _address)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0x9C);

        SleepResponse IBatteryService.GetSleepParameters(byte _address)
            => SendAndWaitForResponse<SleepResponse>(_address, 0xA0);

        /// <summary>
        /// The history index goes through AddUshort. Any ushort from 0 to 65535 is passed on
        /// without a range check here.
        /// </summary>
        HistoryResponse IBatteryService.ReadHistory(byte _address, ushort _nth)
            => SendAndWaitForResponse<HistoryResponse>(_address, 0xA1, BatteryWriter.AddUshort(BatteryWriter.Create(), _nth));

        EmptyResponse IBatteryService.RestoreDefaultParameters(byte _address)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xA4);

        /// <summary>
        /// The percentage is sent as a raw byte with no range check in this method, so values above
        /// 100 are passed through unchanged.
        /// </summary>
        EmptyResponse IBatteryService.SetCapacityReleasePercentage(byte _address, byte _percent)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xA5, BatteryWriter.AddByte(BatteryWriter.Create(), _percent));

        PackCapacityResponse IBatteryService.GetPackCapacityInformation(byte _address)
            => SendAndWaitForResponse<PackCapacityResponse>(_address, 0xA6);

        /// <summary>
        /// Nesting fixes the field order: the innermost call runs first. The payload is therefore
        /// remaining capacity, then full capacity, then design capacity. Swapping arguments at the
        /// call site reorders the fields on the wire.
        /// </summary>
        EmptyResponse IBatteryService.SetPackCapacityInformation(byte _address, Capacity _packRemainingCapacity, Capacity _packFullCapacity, Capacity _packDesignCapacity)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xA7,
                BatteryWriter.AddCapacity(
                    BatteryWriter.AddCapacity(
                        BatteryWriter.AddCapacity(
                            BatteryWriter.Create(), _packRemainingCapacity), _packFullCapacity), _packDesignCapacity));

        /// <summary>
        /// Writes the sleeping cell voltage first, then the delay as a ushort.
        /// </summary>
        EmptyResponse IBatteryService.SetSleepParameters(byte _address, MilliVoltage _sleepingCellVoltage, ushort _sleepDelayTime)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xA8,
                BatteryWriter.AddUshort(
                    BatteryWriter.AddMilliVoltage(
                        BatteryWriter.Create(), _sleepingCellVoltage), _sleepDelayTime));

        /// <summary>
        /// The calibration commands from 0xA9 to 0xAD each carry a single value. Voltages use
        /// AddMilliVoltage and currents use AddAmper.
        /// </summary>
        EmptyResponse IBatteryService.CalibrateVref(byte _address, MilliVoltage _vref)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xA9, BatteryWriter.AddMilliVoltage(BatteryWriter.Create(), _vref));

        EmptyResponse IBatteryService.CalibrateZeroCurrent(byte _address, Amper _current)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xAA, BatteryWriter.AddAmper(BatteryWriter.Create(), _current));

        EmptyResponse IBatteryService.CalibrateDSGCurrent(byte _address, Amper _current)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xAB, BatteryWriter.AddAmper(BatteryWriter.Create(), _current));

        EmptyResponse IBatteryService.CalibrateCHGCurrent(byte _address, Amper _current)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xAC, BatteryWriter.AddAmper(BatteryWriter.Create(), _current));

        EmptyResponse IBatteryService.CalibratePackVoltage(byte _address, MilliVoltage _packVoltage)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xAD, BatteryWriter.AddMilliVoltage(BatteryWriter.Create(), _packVoltage));

        /// <summary>
        /// Writes the payload as millivolt cut-off voltage, then the cut-off current, then the
        /// low-volume byte. The current takes the Amper type but goes through AddMilliAmper, unlike
        /// the AddAmper calls used by the calibration commands.
        /// </summary>
        EmptyResponse IBatteryService.SetBatteryAlarms(byte _address, MilliVoltage _cutOffVoltage, Amper _cutOffCurrent, byte _lowVolumeAlarm)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xAE,
                BatteryWriter.AddByte(
                    BatteryWriter.AddMilliAmper(
                        BatteryWriter.AddMilliVoltage(
                            BatteryWriter.Create(), _cutOffVoltage), _cutOffCurrent), _lowVolumeAlarm));

        BatteryAlarmResponse IBatteryService.GetBatteryAlarms(byte _address)
            => SendAndWaitForResponse<BatteryAlarmResponse>(_address, 0xAF);

        /// <summary>
        /// Reads time with 0xB1. The matching setter, 0xB2, writes a DateTime through AddTime, and
        /// the timed-storage start and end pairs use the same encoder and response type.
        /// </summary>
        TimeResponse IBatteryService.GetBMSTimeDate(byte _address)
            => SendAndWaitForResponse<TimeResponse>(_address, 0xB1);

        EmptyResponse IBatteryService.SetBMSTimeDate(byte _address, DateTime _time)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xB2, BatteryWriter.AddTime(BatteryWriter.Create(), _time));

        EmptyResponse IBatteryService.ClearHistory(byte _address)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xB3);

        EmptyResponse IBatteryService.SetNumberOfBatteryStrings(byte _address, byte _number)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xB4, BatteryWriter.AddByte(BatteryWriter.Create(), _number));

        /// <summary>
        /// The turn-on voltage is written before the opening differential, both as millivolts.
        /// </summary>
        EmptyResponse IBatteryService.SetEqualization(byte _address, MilliVoltage _turnOn, MilliVoltage _openingDifferentialPresure)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xB5, BatteryWriter.AddMilliVoltage(BatteryWriter.AddMilliVoltage(BatteryWriter.Create(), _turnOn), _openingDifferentialPresure));

        EqualizationResponse IBatteryService.GetEqualization(byte _address)
            => SendAndWaitForResponse<EqualizationResponse>(_address, 0xB6);

        /// <summary>
        /// The interval is sent as a single raw byte. Its getter, 0xB8, decodes the reply as a
        /// plain ByteResponse.
        /// </summary>
        EmptyResponse IBatteryService.SetTimedStorageInterval(byte _address, byte _number)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xB7, BatteryWriter.AddByte(BatteryWriter.Create(), _number));

        ByteResponse IBatteryService.GetTimedStorageInterval(byte _address)
            => SendAndWaitForResponse<ByteResponse>(_address, 0xB8);

        EmptyResponse IBatteryService.SetTimedStorageStartTime(byte _address, DateTime _time)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xB9, BatteryWriter.AddTime(BatteryWriter.Create(), _time));

        TimeResponse IBatteryService.GetTimedStorageStartTime(byte _address)
            => SendAndWaitForResponse<TimeResponse>(_address, 0xBA);

        EmptyResponse IBatteryService.SetTimedStorageEndTime(byte _address, DateTime _time)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xBB, BatteryWriter.AddTime(BatteryWriter.Create(), _time));

        TimeResponse IBatteryService.GetTimedStorageEndTime(byte _address)
            => SendAndWaitForResponse<TimeResponse>(_address, 0xBC);

        /// <summary>
        /// Writes the cycle count as a ushort through AddUshort.
        /// </summary>
        EmptyResponse IBatteryService.SetChargeDischargeCycle(byte _address, ushort _number)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xBD, BatteryWriter.AddUshort(BatteryWriter.Create(), _number));

        /// <summary>
        /// Both product-information queries, 0xC1 and 0xC2, return StringResponse. The two setters,
        /// 0xC3 and 0xC4, write a single string through AddString.
        /// </summary>
        StringResponse IBatteryService.GetSoftwareVersionInformation(byte _address)
            => SendAndWaitForResponse<StringResponse>(_address, 0xC1);

        StringResponse IBatteryService.GetProductInformation(byte _address)
            => SendAndWaitForResponse<StringResponse>(_address, 0xC2);

        EmptyResponse IBatteryService.SetBMSProductInformation(byte _address, string _version)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xC3, BatteryWriter.AddString(BatteryWriter.Create(), _version));

        EmptyResponse IBatteryService.SetPackProductInformation(byte _address, string _version)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xC4, BatteryWriter.AddString(BatteryWriter.Create(), _version));

        /// <summary>
        /// The payload is the enable/disable control, then alarm, protection and recovery voltages,
        /// then the delay. The three threshold setters after this one use the same layout with
        /// commands 0xD2, 0xD4 and 0xD6.
        /// </summary>
        EmptyResponse IBatteryService.SetMonomerOvercharge(byte _address, BatteryEnableDisable _control, TotalVoltage _alarm, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xD0,
                BatteryWriter.AddDelay(
                    BatteryWriter.AddTotalVoltage(
                        BatteryWriter.AddTotalVoltage(
                            BatteryWriter.AddTotalVoltage(
                                BatteryWriter.AddControl(
                                    BatteryWriter.Create(), _control), _alarm), _protection), _recovery), _delay));

        /// <summary>
        /// From 0xD0 through 0xE7 each setter uses an even command byte, and its getter uses the
        /// next odd one. Here, 0xD0 is set and 0xD1 is get.
        /// </summary>
        ChargeResponse IBatteryService.GetMonomerOvercharge(byte _address)
            => SendAndWaitForResponse<ChargeResponse>(_address, 0xD1);

        EmptyResponse IBatteryService.SetMonomerOverdischarge(byte _address, BatteryEnableDisable _control, TotalVoltage _alarm, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xD2,
                BatteryWriter.AddDelay(
                    BatteryWriter.AddTotalVoltage(
                        BatteryWriter.AddTotalVoltage(
                            BatteryWriter.AddTotalVoltage(
                                BatteryWriter.AddControl(
                                    BatteryWriter.Create(), _control), _alarm), _protection), _recovery), _delay));

        ChargeResponse IBatteryService.GetMonomerOverdischarge(byte _address)
            => SendAndWaitForResponse<ChargeResponse>(_address, 0xD3);

        /// <summary>
        /// This method uses the same field order as the monomer setters. Only the parameter names
        /// and command byte differ.
        /// </summary>
        EmptyResponse IBatteryService.SetOverallOvercharge(byte _address, BatteryEnableDisable _control, TotalVoltage _warning, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xD4,
                BatteryWriter.AddDelay(
                    BatteryWriter.AddTotalVoltage(
                        BatteryWriter.AddTotalVoltage(
                            BatteryWriter.AddTotalVoltage(
                                BatteryWriter.AddControl(
                                    BatteryWriter.Create(), _control), _warning), _protection), _recovery), _delay));

        ChargeResponse IBatteryService.GetOverallOvercharge(byte _address)
            => SendAndWaitForResponse<ChargeResponse>(_address, 0xD5);

        EmptyResponse IBatteryService.SetOverallOverdischarge(byte _address, BatteryEnableDisable _control, TotalVoltage _warning, TotalVoltage _protection, TotalVoltage _recovery, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xD6,
                BatteryWriter.AddDelay(
                    BatteryWriter.AddTotalVoltage(
                        BatteryWriter.AddTotalVoltage(
                            BatteryWriter.AddTotalVoltage(
                                BatteryWriter.AddControl(
                                    BatteryWriter.Create(), _control), _warning), _protection), _recovery), _delay));

        ChargeResponse IBatteryService.GetOverallOverdischarge(byte _address)
            => SendAndWaitForResponse<ChargeResponse>(_address, 0xD7);

        /// <summary>
        /// Uses the current variant of the threshold layout: control, alarm current, protection
        /// current, then delay. There is no recovery field.
        /// </summary>
        EmptyResponse IBatteryService.SetChargingOvercurrent(byte _address, BatteryEnableDisable _control, Amper _alarm, Amper _protection, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xD8,
                BatteryWriter.AddDelay(
                    BatteryWriter.AddAmper(
                        BatteryWriter.AddAmper(
                            BatteryWriter.AddControl(
                                BatteryWriter.Create(), _control), _alarm), _protection), _delay));

        /// <summary>
        /// Decodes into ChargingResponse, while the discharging getter at 0xDB uses its own
        /// DischargingResponse type.
        /// </summary>
        ChargingResponse IBatteryService.GetChargingOvercurrent(byte _address)
            => SendAndWaitForResponse<ChargingResponse>(_address, 0xD9);

        EmptyResponse IBatteryService.SetDischargingOvercurrent(byte _address, BatteryEnableDisable _control, Amper _alarm, Amper _protection, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xDA,
                BatteryWriter.AddDelay(
                    BatteryWriter.AddAmper(
                        BatteryWriter.AddAmper(
                            BatteryWriter.AddControl(
                                BatteryWriter.Create(), _control), _alarm), _protection), _delay));

        DischargingResponse IBatteryService.GetDischargingOvercurrent(byte _address)
            => SendAndWaitForResponse<DischargingResponse>(_address, 0xDB);

        /// <summary>
        /// The field order is set by the nesting, not by the indentation. After the control come
        /// charging alarm, protection and recovery, then the three discharging values, seven fields
        /// in all.
        /// </summary>
        EmptyResponse IBatteryService.SetBatteryHighTemperature(byte _address,
            BatteryEnableDisable _control,
            Temperature _chargingAlarm, Temperature _chargingProtection, Temperature _chargingRecovery,
            Temperature _dischargingAlarm, Temperature _dischargingProtection, Temperature _dischargingRecovery)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xDC,
                BatteryWriter.AddTemperature(
                    BatteryWriter.AddTemperature(
                        BatteryWriter.AddTemperature(
                            BatteryWriter.AddTemperature(
                                BatteryWriter.AddTemperature(
                                    BatteryWriter.AddTemperature(
                                        BatteryWriter.AddControl(
                                            BatteryWriter.Create(), _control),
                        _chargingAlarm), _chargingProtection), _chargingRecovery),
                        _dischargingAlarm), _dischargingProtection), _dischargingRecovery));

        TemperatureResponse IBatteryService.GetBatteryHighTemperature(byte _address)
            => SendAndWaitForResponse<TemperatureResponse>(_address, 0xDD);


        /// <summary>
        /// Uses the same seven-field layout as the high-temperature setter, with command 0xDE.
        /// </summary>
        EmptyResponse IBatteryService.SetBatteryLowTemperature(byte _address,
            BatteryEnableDisable _control,
            Temperature _chargingAlarm, Temperature _chargingProtection, Temperature _chargingRecovery,
            Temperature _dischargingAlarm, Temperature _dischargingProtection, Temperature _dischargingRecovery)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xDE,
                BatteryWriter.AddTemperature(
                    BatteryWriter.AddTemperature(
                        BatteryWriter.AddTemperature(
                            BatteryWriter.AddTemperature(
                                BatteryWriter.AddTemperature(
                                    BatteryWriter.AddTemperature(
                                        BatteryWriter.AddControl(
                                            BatteryWriter.Create(), _control),
                                _chargingAlarm), _chargingProtection), _chargingRecovery),
                                    _dischargingAlarm), _dischargingProtection), _dischargingRecovery));

        TemperatureResponse IBatteryService.GetBatteryLowTemperature(byte _address)
            => SendAndWaitForResponse<TemperatureResponse>(_address, 0xDF);

        /// <summary>
        /// Writes only one set of temperature thresholds after the control: alarm, protection, then
        /// recovery.
        /// </summary>
        EmptyResponse IBatteryService.SetMOSFETHighTemperature(byte _address,
            BatteryEnableDisable _control,
          Temperature _alarm, Temperature _protection, Temperature _recovery)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xE0,
                BatteryWriter.AddTemperature(
                    BatteryWriter.AddTemperature(
                        BatteryWriter.AddTemperature(
                            BatteryWriter.AddControl(
                                BatteryWriter.Create(), _control), _alarm), _protection), _recovery));

        MOSFETTemperatureResponse IBatteryService.GetMOSFETHighTemperature(byte _address)
            => SendAndWaitForResponse<MOSFETTemperatureResponse>(_address, 0xE1);

        /// <summary>
        /// The delay is written with AddDelay2 rather than the AddDelay used by the threshold
        /// setters, and it follows the protection current.
        /// </summary>
        EmptyResponse IBatteryService.SetDischargeOvercurrent(byte _address, Amper _dischargeProtection, ushort _dischargeDelay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xE2,
                BatteryWriter.AddDelay2(
                    BatteryWriter.AddAmper(
                        BatteryWriter.Create(), _dischargeProtection), _dischargeDelay));

        DischargeOvercurrentResponse IBatteryService.GetDischargeOvercurrent(byte _address)
            => SendAndWaitForResponse<DischargeOvercurrentResponse>(_address, 0xE3);

        /// <summary>
        /// The payload is only the delay, written with AddDelay2 like the discharge overcurrent
        /// setter.
        /// </summary>
        EmptyResponse IBatteryService.SetShortCircuitDelay(byte _address, ushort _delay)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xE4,
                BatteryWriter.AddDelay2(
                    BatteryWriter.Create(), _delay));

        DelayResponse IBatteryService.GetShortCircuitDelay(byte _address)
            => SendAndWaitForResponse<DelayResponse>(_address, 0xE5);

        /// <summary>
        /// After the control, the three low thresholds come first, then the three high ones,
        /// mirroring the battery temperature setters.
        /// </summary>
        EmptyResponse IBatteryService.SetAmbientTemperature(byte _address,
            BatteryEnableDisable _control, Temperature _ambientLowAlarm, Temperature _environmentalLowProtection, Temperature _environmentalLowRecovery,
            Temperature _ambientHighAlarm, Temperature _environmentalHighProtection, Temperature _environmentalHighRecovery)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xE6,
                BatteryWriter.AddTemperature(
                    BatteryWriter.AddTemperature(
                        BatteryWriter.AddTemperature(
                            BatteryWriter.AddTemperature(
                                BatteryWriter.AddTemperature(
                                    BatteryWriter.AddTemperature(
                                        BatteryWriter.AddControl(
                                            BatteryWriter.Create(), _control),
                                _ambientLowAlarm), _environmentalLowProtection), _environmentalLowRecovery),
                                _ambientHighAlarm), _environmentalHighProtection), _environmentalHighRecovery));

        AmbientTemperatureResponse IBatteryService.GetAmbientTemperature(byte _address)
            => SendAndWaitForResponse<AmbientTemperatureResponse>(_address, 0xE7);

        /// <summary>
        /// The pairing is reversed here: 0xED reads the limit and 0xEE sets it.
        /// </summary>
        WholeAmperResponse IBatteryService.GetCurrentLimiting(byte _address)
            => SendAndWaitForResponse<WholeAmperResponse>(_address, 0xED);

        /// <summary>
        /// Writes the limit through AddWholeAmper, the encoder matching the WholeAmperResponse type
        /// returned by the getter above.
        /// </summary>
        EmptyResponse IBatteryService.SetCurrentLimiting(byte _address, Amper _value)
            => SendAndWaitForResponse<EmptyResponse>(_address, 0xEE,
                BatteryWriter.AddWholeAmper(
                    BatteryWriter.Create(), _value));

        #endregion
    }
}
