using System;
using Ixledex.Abstractions;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Odpověď Tcu
    /// </summary>
    public class TcuResponse: ITcuResponse
    {
        /// <summary>
        /// Session
        /// </summary>
        public string Session { get; set; }
    }

    /// <summary>
    /// Generická třída pro převod odpovědi TCU
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TcuResponse<T>: TcuResponse
    {
        /// <summary>
        /// Hodnota odpověděi
        /// </summary>
        public T Value { get; set; }
    }

    /// <summary>
    /// Odpověď Tcu pro decimal
    /// </summary>
    public class DecimalTcuResponse : TcuResponse<decimal> { }

    /// <summary>
    /// Odpověď Tcu pro datetime
    /// </summary>
    public class DateTimeTcuResponse : TcuResponse<DateTime> { }

    /// <summary>
    /// Odpověď Tcu pro string
    /// </summary>
    public class StringTcuResponse : TcuResponse<string> { }

    /// <summary>
    /// Odpověď Tcu pro bool
    /// </summary>
    public class BoolTcuResponse : TcuResponse<Boolean> { }

    /// <summary>
    /// Odpověď Tcu pro int
    /// </summary>
    public class IntTcuResponse : TcuResponse<int> { }
}
