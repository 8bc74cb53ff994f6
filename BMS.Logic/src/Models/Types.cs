/*
 * Small wrappers for decoded quantities; each holds one number and prints it with a unit suffix.
 * The parameterless constructors leave Value at zero.
 */
using System;

namespace BMS.Logic.Models
{
    #region Size2Bytes
	public class MilliVoltage
	{
        public MilliVoltage()
        {                 
        }
        
        public MilliVoltage(ushort value)
        {                 
            Value = value;
        }
        
        public ushort Value { get; set; }

        public override string ToString()
        {
            return $"{Value}mV";
        }
	}
    #endregion
    
    #region Size2VariableBytes
	public class TotalVoltage
	{
        public TotalVoltage()
        {                 
        }
        
        public TotalVoltage(decimal value)
        {                 
            Value = value;
        }

        public decimal Value { get; set; } 

        public override string ToString()
        {
            // Always three decimals: a Value of 52.1 prints as "52.100V".
            return $"{Value:0.000}V";
        }
    }
    #endregion
    
    #region Size2VariableBytesPossibleMinus
	public class Temperature
	{
        public Temperature()
        {                 
        }
        
        public Temperature(decimal value)
        {                 
            Value = value;
        }

        public decimal Value { get; set; }

        public override string ToString()
        {
            // One decimal, so 25.04 prints as "25.0°C".
            return $"{Value:0.0}°C";
        }
	}
    #endregion    

    #region Size2VariableBytesPossibleMinus
	public class Amper
	{
        public Amper()
        {                 
        }
        public Amper(decimal value)
        {                 
            Value = value;
        }

        public decimal Value { get; set; }

        public override string ToString()
        {
            // Two decimals, keeping the sign: -1.5 prints as "-1.50A".
            return $"{Value:0.00}A";
        }
	}
    #endregion
    
    #region Size2VariableBytes
	public class Capacity
	{
        public Capacity()
        {                 
        }
        public Capacity(decimal value)
        {                 
            Value = value;
        }
        public decimal Value { get; set; }

        /// <summary>
        /// The value is scaled by 1000 and rounded by Convert.ToInt32, which rounds half to even:
        /// 12.3456 becomes 12345.6 and then 12346. A product outside the int range throws
        /// OverflowException.
        /// </summary>
        public int ToMilliAH()
        {
            return Convert.ToInt32(Value * 1000);
        }
        public override string ToString()
        {
            return $"{Value:0.00}AH";
        }
	}
    #endregion 
}
