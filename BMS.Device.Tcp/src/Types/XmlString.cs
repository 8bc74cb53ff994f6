/*
 * Holds a string that the XML serializer writes as the text content of the owning element, so
 * derived response types can receive a bare text body. Implicit conversions move between string
 * and XmlString, and a null wrapper converts to null.
 */
using System;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    /// <summary>
    /// String typ
    /// </summary>
    public class XmlString
    {

        /// <summary>
        /// Basic constructor
        /// </summary>
        public XmlString(): this(null) { }

        /// <summary>
        /// Data
        /// </summary>
        string internalData = null;

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="input"></param>
        public XmlString(string input)
        {
            this.internalData = input;
        }

        /// <summary>
        /// Implicit convertion
        /// </summary>
        /// <param name="input"></param>
        public static implicit operator string(XmlString input)
        {
            // A null wrapper maps to a null string, whereas XmlDateTime maps null to MinValue.
            if (input == null)
                return null;

            return input.internalData;
        }

        /// <summary>
        /// implicit conv
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static implicit operator XmlString(string input)
        {
            // Each conversion creates a new wrapper, even for null input; that gives a wrapper
            // whose Value is null.
            return new XmlString(input);
        }

        /// <summary>
        /// Sets the value
        /// </summary>
        /// <param name="input"></param>
        public void FromString(string input)
        {
            this.internalData = input;
        }

        /// <summary>
        /// Xml value
        /// </summary>
        [XmlText]
        public string Value
        {
            get
            {
                // The getter, the setter, FromString and the conversions all share this one field.
                return internalData;
            }
            set
            {
                this.internalData = value;
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Value;
        }
    }
}
