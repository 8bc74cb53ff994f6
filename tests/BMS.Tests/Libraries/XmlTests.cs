/*
 * Checks XmlHelper serialisation with configurable boolean text, and checks XmlValidator against a
 * small schema loaded from a file.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Ixledex.Xml;
using Xunit;

namespace BMS.Tests.Libraries
{
    public class XmlTests
    {
        [XmlRoot("doc")]
        public class Doc
        {
            [XmlElement("name")] public string Name { get; set; }
            [XmlElement("on")] public bool On { get; set; }
            [XmlAttribute("spare")] public bool Spare { get; set; }
        }

        /// <summary>
        /// The schema requires name and then on, with on typed as xs:boolean, which accepts 1, 0,
        /// true and false.
        /// </summary>
        private const string Schema = @"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:element name='doc'><xs:complexType><xs:sequence>
    <xs:element name='name' type='xs:string'/><xs:element name='on' type='xs:boolean'/>
  </xs:sequence></xs:complexType></xs:element></xs:schema>";

        [Fact]
        public void RoundTripWritesBooleansAsConfigured()
        {
            var config = new XmlReaderWriterConfig { TrueString = "1", FalseString = "0" };
            // The three nulls leave the other options at their defaults; the expected text has no
            // XML declaration and no namespace attributes.
            var xml = XmlHelper.ToXml(new Doc { Name = "a", On = true, Spare = true }, null, null, null, config);
            Assert.Equal("<doc spare=\"1\"><name>a</name><on>1</on></doc>", xml);
            // Reading back turns the configured 1 into true for both the element and the
            // attribute.
            var back = xml.FromXml<Doc>();
            Assert.Equal("a", back.Name);
            Assert.True(back.On && back.Spare);
            // Without a config, booleans are written as false.
            Assert.Equal("<doc spare=\"false\"><name>a</name><on>false</on></doc>", XmlHelper.ToXml(new Doc { Name = "a" }));
        }

        [Fact]
        public void SchemaValidation()
        {
            // LoadSchema takes a path, so the schema is first written to a temp file.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Schema);
            var validator = new XmlValidator();
            validator.LoadSchema(path);

            validator.ValidateXml("<doc><name>a</name><on>1</on></doc>");
            Assert.Empty(validator.GetSchemaErrors("<doc><name>a</name><on>true</on></doc>"));
            // GetSchemaErrors returns problems as a list; yes is not a valid boolean, so exactly
            // one problem is reported.
            Assert.Single(validator.GetSchemaErrors("<doc><name>a</name><on>yes</on></doc>"));
            // ValidateXml throws instead; ThrowsAny also accepts exception types derived from
            // XmlSchemaException.
            Assert.ThrowsAny<System.Xml.Schema.XmlSchemaException>(() => validator.ValidateXml("<doc><on>1</on></doc>"));
            // An unclosed element fails while parsing, before any schema check.
            Assert.Throws<XmlException>(() => validator.ValidateXml("<doc>"));
        }
    }
}
