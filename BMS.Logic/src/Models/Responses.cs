/*
 * Decodes three kinds of battery replies from a byte queue and renders each one as text with one
 * line per field. PackAnalogQuantityResponse reads an info flag and a pack count, then has one
 * PackAnalogQuantityPack per pack read its cell voltages, temperatures, current, voltage,
 * capacities and cycle count through BatteryReader. NumberOfPacksResponse accepts exactly one
 * remaining byte, and ProtectionStatus1 splits a single byte into eight flags. Every Read consumes
 * the shared queue in frame order, so the order of its reader calls must match the frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BMS.Logic.Services;
using BMS.Logic.Extensions;

namespace BMS.Logic.Models
{
    #region AnalogQuantity 
	/// <summary>
	/// One pack's analog block; its values are set only by Read, so a new instance holds empty
	/// dictionaries and null measurement objects.
	/// </summary>
	public class PackAnalogQuantityPack : BatteryResponse, IInfoStatus
    {
        public byte CellNumber { get; private set; } 

        /// <summary>
        /// Keys are 1-based cell indexes, from 1 up to CellNumber.
        /// </summary>
        public Dictionary<byte, MilliVoltage> CellsVoltage { get; } = new Dictionary<byte, MilliVoltage>();

        public byte TemperatureNumber { get; private set; } 

        /// <summary>
        /// Keys are 1-based sensor indexes, from 1 up to TemperatureNumber.
        /// </summary>
        public Dictionary<byte, Temperature> Temperatures { get; } = new Dictionary<byte, Temperature>();

        public Amper PackCurrent { get; private set; } 
                                
        public TotalVoltage PackTotalVoltage { get; private set; }

                                
        public Capacity PackRemainingCapacity { get; private set; }


        public byte UserDefinedNumber { get; private set; } 
                                
        public Capacity PackFullCapacity { get; private set; }

        public ushort ChargeDischargeCycles { get; set; }
                                
        public Capacity PackDesignCapacity { get; private set; }

        /// <summary>
        /// Each reader call takes the next bytes off the queue, so moving, adding or dropping one
        /// call shifts every field after it. Calling Read twice on the same instance throws from
        /// Dictionary.Add, because keys 1, 2 and so on already exist.
        /// </summary>
        public override void Read(Queue<byte> queue)
        {
            this.CellNumber = BatteryReader.ReadByte(queue);
            // The count byte decides how many voltages follow; a count of 0 reads none and leaves
            // the dictionary empty.
            for (byte k = 0; k < this.CellNumber; k++)
            {
                // The key is the loop index plus one: CellNumber 3 yields keys 1, 2 and 3.
                this.CellsVoltage.Add((byte)(k + 1), BatteryReader.ReadMilliVoltage(queue));
            }
            this.TemperatureNumber = BatteryReader.ReadByte(queue);
            for (byte k = 0; k < this.TemperatureNumber; k++)
            {
                this.Temperatures.Add((byte)(k + 1), BatteryReader.ReadTemperature(queue));
            }
            this.PackCurrent = BatteryReader.ReadAmperPossibleMinus(queue);
            this.PackTotalVoltage = BatteryReader.ReadTotalVoltage(queue);
            this.PackRemainingCapacity = BatteryReader.ReadCapacity(queue);
            // This byte sits between the two capacity fields in the frame, so it must be read at
            // this point.
            this.UserDefinedNumber = BatteryReader.ReadByte(queue);
            this.PackFullCapacity = BatteryReader.ReadCapacity(queue);
            this.ChargeDischargeCycles = BatteryReader.ReadUshort(queue);
            this.PackDesignCapacity = BatteryReader.ReadCapacity(queue);
        }

        /// <summary>
        /// Cell and sensor lines join the dictionary name and key with no separator, for example
        /// "CellsVoltage1: 3300mV", formatted through MilliVoltage.ToString.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"{nameof(CellNumber)}: {this.CellNumber}"); 
            foreach(var item in this.CellsVoltage)
            {
                builder.AppendLine($"{nameof(this.CellsVoltage)}{item.Key}: {item.Value}");
            }             
            builder.AppendLine($"{nameof(this.TemperatureNumber)}: {this.TemperatureNumber}");
            foreach(var item in this.Temperatures)
            {
                builder.AppendLine($"{nameof(this.Temperatures)}{item.Key}: {item.Value}");
            }
            builder.AppendLine($"{nameof(this.PackCurrent)}: {this.PackCurrent}"); 
            builder.AppendLine($"{nameof(this.PackTotalVoltage)}: {this.PackTotalVoltage}"); 
            builder.AppendLine($"{nameof(this.PackRemainingCapacity)}: {this.PackRemainingCapacity}"); 
            builder.AppendLine($"{nameof(this.UserDefinedNumber)}: {this.UserDefinedNumber}"); 
            builder.AppendLine($"{nameof(this.PackFullCapacity)}: {this.PackFullCapacity}"); 
            builder.AppendLine($"{nameof(this.ChargeDischargeCycles)}: {this.ChargeDischargeCycles}"); 
            builder.AppendLine($"{nameof(this.PackDesignCapacity)}: {this.PackDesignCapacity}");
            return builder.ToString();
        }
	}

	/// <summary>
	/// The whole analog reply: a header of two bytes followed by PackNumber pack blocks read one
	/// after another from the same queue.
	/// </summary>
	public class PackAnalogQuantityResponse : BatteryResponse
    {
        public byte InfoFlag { get; private set; } 

        public byte PackNumber { get; private set; }

        public Dictionary<byte, PackAnalogQuantityPack> Packs { get; } = new Dictionary<byte, PackAnalogQuantityPack>();

        public override void Read(Queue<byte> queue)
        {
            this.InfoFlag = BatteryReader.ReadByte(queue);
            this.PackNumber = BatteryReader.ReadByte(queue);
            // Packs get 1-based keys in the order they are read.
            for (byte k = 0; k < this.PackNumber; k++)
            {
                // Any exception while reading a pack, such as the queue running out, ends the loop
                // without rethrowing. Packs read before it stay in Packs, the partly read pack is
                // dropped, and PackNumber still holds the count from the header, so Packs.Count
                // can be smaller than PackNumber.
                try
                {
                    var pack = new PackAnalogQuantityPack();
                    pack.Read(queue);
                    this.Packs.Add((byte)(k + 1), pack);
                }
                catch(Exception)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Each pack is written as a header line such as "Packs1: " followed by that pack's own
        /// multi-line text.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"{nameof(this.InfoFlag)}: {this.InfoFlag}"); 
            builder.AppendLine($"{nameof(this.PackNumber)}: {this.PackNumber}"); 
            foreach(var pack in this.Packs)
            {
                builder.AppendLine($"{nameof(Packs)}{pack.Key}: ");
                builder.Append(pack.Value.ToString());
            }
            return builder.ToString(); 
        }  
	}
    #endregion

    #region NumberOfPacks 
	public class NumberOfPacksResponse : BatteryResponse 
    {
        public byte PackNumber { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // Exactly one byte must remain. An empty or longer queue throws before any byte is
            // consumed.
            if(queue.Count != 1)
            {
                throw BatteryException.INVALID_MESSAGE_SIZE;
            }
            this.PackNumber = BatteryReader.ReadByte(queue);
        }

        public override string ToString()
        {
            return $"{nameof(this.PackNumber)}: {this.PackNumber}";
        }
	}
    #endregion

    #region ProtectionStatus
	/// <summary>
	/// Eight protection flags decoded from one status byte.
	/// </summary>
	public class ProtectionStatus1 : BatteryResponse
    {
        public BatteryProtectionStatus ChargeHighVoltage { get; private set; } 

        public BatteryProtectionStatus ShortCircuit { get; private set; } 

        public BatteryProtectionStatus DischargeOvercurrent { get; private set; } 

        public BatteryProtectionStatus ChargingOvercurrent { get; private set; }

        public BatteryProtectionStatus TotalUndervoltage { get; private set; }

        public BatteryProtectionStatus TotalPressureOverVoltage { get; private set; }

        public BatteryProtectionStatus BatteryUndervoltage { get; private set; }

        public BatteryProtectionStatus BatteryOverVoltage { get; private set; }

        public override void Read(Queue<byte> queue)
        { 
         	// Each flag takes one bit index of this byte, 7 down to 0; where GetBit returns true
         	// the flag is PROTECTION, otherwise NORMAL.
         	var status1 = BatteryReader.ReadByte(queue);
            this.ChargeHighVoltage = status1.GetBit(7) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.ShortCircuit = status1.GetBit(6) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.DischargeOvercurrent = status1.GetBit(5) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.ChargingOvercurrent = status1.GetBit(4) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.TotalUndervoltage = status1.GetBit(3) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.TotalPressureOverVoltage = status1.GetBit(2) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.BatteryUndervoltage = status1.GetBit(1) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            this.BatteryOverVoltage = status1.GetBit(0) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL; 
        }

        /// <summary>
        /// Flags are listed in the same order as the bit indexes they come from, 7 first.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"{nameof(this.ChargeHighVoltage)}: {this.ChargeHighVoltage}"); 
            builder.AppendLine($"{nameof(this.ShortCircuit)}: {this.ShortCircuit}"); 
            builder.AppendLine($"{nameof(this.DischargeOvercurrent)}: {this.DischargeOvercurrent}"); 
            builder.AppendLine($"{nameof(this.ChargingOvercurrent)}: {this.ChargingOvercurrent}"); 
            builder.AppendLine($"{nameof(this.TotalUndervoltage)}: {this.TotalUndervoltage}"); 
            builder.AppendLine($"{nameof(this.TotalPressureOverVoltage)}: {this.TotalPressureOverVoltage}"); 
            builder.AppendLine($"{nameof(this.BatteryUndervoltage)}: {this.BatteryUndervoltage}"); 
            builder.AppendLine($"{nameof(this.BatteryOverVoltage)}: {this.BatteryOverVoltage}"); 
            return builder.ToString();
        }    
    }
    #endregion
}
