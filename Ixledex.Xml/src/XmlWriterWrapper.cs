/*
 * Passes every XmlWriter call to an inner writer and rewrites boolean text on three paths:
 * WriteValue(bool), WriteRaw(string) when the data is exactly "true" or "false", and WriteString
 * while an attribute is open. WriteStartAttribute sets the open-attribute flag and
 * WriteEndAttribute clears it, so the two must bracket each attribute. Element text written
 * through WriteString is never rewritten.
 */
using System.Xml;

namespace Ixledex.Xml
{
    /// <summary>
    /// Hands every call to the inner writer and writes boolean values as the config's
    /// TrueString/FalseString. XmlSerializer writes a boolean element through WriteRaw and a
    /// boolean attribute through WriteString between WriteStartAttribute and WriteEndAttribute.
    /// </summary>
    public class XmlWriterWrapper : XmlWriter
    {
        private readonly XmlWriter writer;
        private readonly XmlReaderWriterConfig config;
        /// <summary>
        /// One flag is enough because an XmlWriter has at most one attribute open at a time. The
        /// base WriteAttributeString calls WriteStartAttribute, WriteString and WriteEndAttribute,
        /// so attributes written that way are converted too.
        /// </summary>
        private bool inAttribute;

        public XmlWriterWrapper(XmlWriter writer, XmlReaderWriterConfig config)
        {
            this.writer = writer;
            this.config = config;
        }

        public override WriteState WriteState => writer.WriteState;

        /// <summary>
        /// Goes out through WriteString, so the configured strings are escaped as text and the
        /// inner writer's WriteValue(bool) is never used.
        /// </summary>
        public override void WriteValue(bool value) => writer.WriteString(value ? config.TrueString : config.FalseString);

        public override void WriteRaw(string data) => writer.WriteRaw(Boolean(data));

        /// <summary>
        /// Matching is exact and case-sensitive: "True" or " true " pass unchanged, and null
        /// compares unequal and is passed on as null.
        /// </summary>
        private string Boolean(string data) => data == "true" ? config.TrueString : data == "false" ? config.FalseString : data;

        public override void Flush() => writer.Flush();
        public override string LookupPrefix(string ns) => writer.LookupPrefix(ns);
        public override void WriteBase64(byte[] buffer, int index, int count) => writer.WriteBase64(buffer, index, count);
        public override void WriteCData(string text) => writer.WriteCData(text);
        public override void WriteCharEntity(char ch) => writer.WriteCharEntity(ch);
        public override void WriteChars(char[] buffer, int index, int count) => writer.WriteChars(buffer, index, count);
        public override void WriteComment(string text) => writer.WriteComment(text);
        public override void WriteDocType(string name, string pubid, string sysid, string subset) => writer.WriteDocType(name, pubid, sysid, subset);
        public override void WriteEndAttribute()
        {
            inAttribute = false;
            writer.WriteEndAttribute();
        }
        public override void WriteEndDocument() => writer.WriteEndDocument();
        public override void WriteEndElement() => writer.WriteEndElement();
        public override void WriteEntityRef(string name) => writer.WriteEntityRef(name);
        public override void WriteFullEndElement() => writer.WriteFullEndElement();
        public override void WriteProcessingInstruction(string name, string text) => writer.WriteProcessingInstruction(name, text);
        /// <summary>
        /// Only the string overload of WriteRaw is checked; raw text given as a char array passes
        /// through as it is.
        /// </summary>
        public override void WriteRaw(char[] buffer, int index, int count) => writer.WriteRaw(buffer, index, count);
        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            inAttribute = true;
            writer.WriteStartAttribute(prefix, localName, ns);
        }
        public override void WriteStartDocument() => writer.WriteStartDocument();
        public override void WriteStartDocument(bool standalone) => writer.WriteStartDocument(standalone);
        public override void WriteStartElement(string prefix, string localName, string ns) => writer.WriteStartElement(prefix, localName, ns);
        public override void WriteString(string text) => writer.WriteString(inAttribute ? Boolean(text) : text);
        public override void WriteSurrogateCharEntity(char lowChar, char highChar) => writer.WriteSurrogateCharEntity(lowChar, highChar);
        public override void WriteWhitespace(string ws) => writer.WriteWhitespace(ws);

        protected override void Dispose(bool disposing)
        {
            // Disposing the wrapper disposes the inner writer too, so the inner writer cannot be
            // used afterwards.
            if (disposing)
            {
                writer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
