/*
 * Defines getter-only access to battery pack readings: per-cell voltages and temperatures in
 * byte-keyed dictionaries, plus pack current, voltage and capacities.
 */
using System;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    public interface IInfoStatus 
    {
        byte CellNumber { get; }
        Dictionary<byte, MilliVoltage> CellsVoltage { get; }

        byte TemperatureNumber { get; }
        Dictionary<byte, Temperature> Temperatures { get; }

        Amper PackCurrent { get; }
        TotalVoltage PackTotalVoltage { get; }

        Capacity PackRemainingCapacity { get; }
        Capacity PackFullCapacity { get; }
        
        /// <summary>
        /// Declared as UInt16, so the reported cycle count ranges from 0 to 65535.
        /// </summary>
        UInt16 ChargeDischargeCycles { get; }
    }
}
