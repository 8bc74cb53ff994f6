/*
 * Wraps a DateTimeOffset so the XML serializer can write it as text in a custom format. Value is
 * what the serializer reads and writes: getting it formats the held value with the shared custom
 * formatter, and setting it parses the text with the same provider. Implicit conversions let code
 * use DateTimeOffset values directly, and a null wrapper converts to MinValue.
 */
using System;
using System.Xml.Serialization;
using Ixledex.Abstractions;

namespace BMS.Device.Tcp.Types
{
    /// <summary>
    /// Datetime options
    /// </summary>
    public class XmlDateTime
    {
        /// <summary>
        /// Basic constructor
        /// </summary>
        public XmlDateTime() : this(DateTimeOffset.MinValue) { }

        /// <summary>
        /// Data type
        /// </summary>
        DateTimeOffset internalData = DateTimeOffset.MinValue;

        /// <summary>
        /// Default constructor
        /// </summary>
        public XmlDateTime(DateTimeOffset input)
        {
            this.internalData = input;
        }

        /// <summary>
        /// Implicit conversion
        /// </summary>
        /// <param name="input"></param>
        public static implicit operator DateTimeOffset(XmlDateTime input)
        {
            // A null wrapper converts to MinValue instead of throwing.
            if (input == null)
                return DateTimeOffset.MinValue;

            return input.internalData;
        }

        /// <summary>
        /// Converts to DateTimeOffset
        /// </summary>
        public DateTimeOffset ToDateTime()
        {
            return internalData;
        }

        /// <summary>
        /// Implicit conversion
        /// </summary>
        public static implicit operator XmlDateTime(DateTimeOffset input)
        {
            return new XmlDateTime(input);
        }

        /// <summary>
        /// Sets the value
        /// </summary>
        public void FromDateTime(DateTimeOffset input)
        {
            this.internalData = input;
        }

        /// <summary>
        /// Xml element
        /// </summary>
        [XmlText]
        public string Value
        {
            get
            {
                // The format string and the provider both come from CustomFormatterHolder.
                return internalData.ToString(CustomFormatterHolder.FullDate, CustomFormatterHolder.Instance);
            }
            set
            {
                // Parse uses the provider but is not tied to FullDate, so any text the provider
                // can parse is accepted. Unparsable text throws FormatException, and null throws
                // ArgumentNullException.
                this.internalData = DateTimeOffset.Parse(value, CustomFormatterHolder.Instance);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return this.Value;
        }
    }
}
