/*
 * Carries an error reported by the device. The constructor sets the numeric code and the cause and
 * builds the base message from them, while Session is filled in afterwards by whoever throws it.
 * ToString puts these fields in front of the standard exception text.
 */
using System;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Výjimka
    /// </summary>
    public class DeviceTcpException : Exception
    {
        /// <summary>
        /// Kód
        /// </summary>
        public int Code { get;  }

        /// <summary>
        /// Důvod
        /// </summary>
        public string Cause { get; } 

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="code">Kód chyby</param>
        /// <param name="cause">Důvod chyby</param>
        public DeviceTcpException(int code, string cause):base($"Code: {code} Cause: {cause}")
        {
            // Code and Cause are read-only and fixed by the constructor; only Session can change
            // later.
            Code = code;
            Cause = cause;
        }

        /// <summary>
        /// ID session
        /// </summary>
        public string Session { get; set; }

        /// <summary>
        /// Formátovaný výstup
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Code and Cause appear twice in this output: once here and once inside the base
            // message built by the constructor.
            return $"Code: {Code} Cause: {Cause} Session: {Session} {base.ToString()}";
        }
    }
}
