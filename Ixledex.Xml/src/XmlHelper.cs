/*
 * Converts objects to and from XML strings using XmlSerializer instances from XmlSerializerCache,
 * and reformats XML text. Every FromXml overload ends in the Type-based one, which deserializes
 * from a StringReader over the input. ToXml fills in default namespaces and writer settings, and
 * writes into an XmlStringWriter that reports the chosen encoding. When an XmlReaderWriterConfig
 * is given, it routes the writing through XmlWriterWrapper, then returns the collected text.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Ixledex.Xml
{
    public static class XmlHelper
    {
        public static string Prettify(string xml)
        {
            try
            {
                // XDocument.ToString indents by default; any parse failure, such as an unclosed
                // tag, makes the method return the input unchanged.
                return XDocument.Parse(xml).ToString();
            }
            catch (Exception)
            {
                return xml;
            }
        }

        public static T FromXml<T>(this string data)
        {
            return FromXml<T>(data, null);
        }

        public static T FromXml<T>(string data, Type[] knownTypes)
        {
            return (T)FromXml(typeof(T), data, knownTypes);
        }

        public static object FromXml(Type type, string data)
        {
            return FromXml(type, data, null);
        }

        public static object FromXml(Type type, string data, Type[] knownTypes)
        {
            XmlSerializer serializer = XmlSerializerCache.GetSerializer(type, knownTypes);
            using (var reader = new StringReader(data))
                return serializer.Deserialize(reader);
        }

        public static string ToXml(
            object obj,
            Type[] knownTypes = null,
            XmlSerializerNamespaces namespaces = null,
            XmlWriterSettings settings = null,
            XmlReaderWriterConfig config = null) 
        {
            if (namespaces == null)
            {
                // A set holding only the empty name keeps the serializer from adding its default
                // xsi and xsd namespace declarations to the root element.
                namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            }

            if (settings == null)
            {
                // These defaults give unindented single-line output with no XML declaration.
                settings = new XmlWriterSettings
                {
                    Indent = false,
                    OmitXmlDeclaration = true,
                    NewLineOnAttributes = false,
                    NewLineHandling = NewLineHandling.None,
                    NewLineChars = string.Empty,
                    Encoding = Encoding.UTF8
                };
            }
            // Explicitly setting Encoding to UTF8. 
            // Otherwise the default .NET serialization is using UTF16.

            using (var textWriter = new XmlStringWriter(settings.Encoding))
            {
                XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings);//该类不提供对公共构造函数的访问。要创建 XmlWriter 的实例，请调用其中一个静态 Create 方法。

                if (config != null)
                {
                    xmlWriter = new XmlWriterWrapper(xmlWriter, config);
                }
                using (xmlWriter)
                {
                    // Uses the runtime type, so a derived object is serialized with its own
                    // members; a null obj fails here.
                    var serializer = XmlSerializerCache.GetSerializer(obj.GetType(), knownTypes);
                    serializer.Serialize(xmlWriter, obj, namespaces);
                    return textWriter.ToString();
                }
            }
        }
    }

    internal class XmlStringWriter : StringWriter
    {
        public XmlStringWriter(Encoding encoding)
        {
            Encoding = encoding;
        }

        /// <summary>
        /// StringWriter otherwise reports UTF-16; overriding Encoding lets the XmlWriter use the
        /// settings' encoding when it writes a declaration.
        /// </summary>
        public override Encoding Encoding { get; }
    }

    public class XmlReaderWriterConfig
    {
        public string TrueString { get; set; } = "true";

        public string FalseString { get; set; } = "false";
    }
}
