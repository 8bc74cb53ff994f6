using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Ixledex.Xml
{
    /// <summary>
    /// LoadSchema must run before any validation method, since they all use the loaded schema set.
    /// </summary>
    public interface IXmlValidator
    {
        void LoadSchema(string path);

        IEnumerable<XmlSchemaException> GetSchemaErrors(string xml);

        void ValidateXml(string xml);

        void ValidateXml(string xml, Action<ValidationEventArgs> action);
    }

    /// <summary>
    /// XML validation against a schemas.
    /// </summary>
    public class XmlValidator : IXmlValidator
    {
        private XmlSchemaSet schemaSet;

        /// <summary>
        /// Loads many schemas from file paths
        /// </summary>
        /// <param name="paths">Schemas URIs.</param>
        public void LoadSchemas(IEnumerable<string> paths)
        {
            // Replaces any earlier set; schemas from previous loads are dropped.
            schemaSet = new XmlSchemaSet();
            foreach (var path in paths)
            {
                XmlSchema schema;
                using (var reader = XmlReader.Create(path))
                {
                    // Errors while reading a schema throw through Validate, so a bad file stops
                    // the whole load and leaves a partly filled set.
                    schema = XmlSchema.Read(reader, Validate);
                }

                schemaSet.Add(schema);
            }

            // Compile resolves references between the added schemas; it must follow all Add calls.
            schemaSet.Compile();
        }

        /// <summary>
        /// Loads a schema from file path
        /// </summary>
        /// <param name="path">A schema URI.</param>
        public void LoadSchema(string path)
        {
            XmlSchema schema;
            using (var reader = XmlReader.Create(path))
            {
                schema = XmlSchema.Read(reader, Validate);
            }

            // A single load replaces the whole set, discarding schemas loaded before.
            schemaSet = new XmlSchemaSet();
            schemaSet.Add(schema);
            schemaSet.Compile();
        }

        private static void Validate(object sender, ValidationEventArgs e)
        {
            // Warnings are ignored; only errors abort loading.
            if (e.Severity == XmlSeverityType.Error)
            {
                throw new Exception($"Schema validation failed:\n{e.Message}");
            }
        }

        /// <summary>
        /// Validates the supplied XML against the set schemas.
        /// </summary>
        /// <param name="xml">XML string to validate against schema.</param>
        public void ValidateXml(string xml)
        {
            // Throwing from the handler stops at the first validation error.
            ValidateXml(xml, arg => throw arg.Exception);
        }

        /// <summary>
        /// Validates the supplied XML against the set schemas and uses the provided `Action` for validation errors.
        /// </summary>
        /// <param name="xml">XML string to validate against schema.</param>
        /// <param name="action">Validation event handling action</param>
        public void ValidateXml(string xml, Action<ValidationEventArgs> action)
        {
            // Parse errors throw XmlException before validation starts, whatever the handler does.
            XDocument.Parse(xml).Validate(schemaSet, (o, e) => action(e));
        }

        //return errors list
        public IEnumerable<XmlSchemaException> GetSchemaErrors(string xml)
        {
            // Re-formatted first, so reported line positions refer to the pretty-printed text, not
            // the caller's input.
            xml = XmlHelper.Prettify(xml);
            var settings = new XmlReaderSettings
            {
                Schemas = schemaSet,
                ValidationType = ValidationType.Schema
            };

            var errors = new List<XmlSchemaException>();
            // Collects every error instead of stopping; an empty list means the document passed.
            settings.ValidationEventHandler += (sender, args) => errors.Add(args.Exception);

            using (var stringReader = new StringReader(xml))
            using (var reader = XmlReader.Create(stringReader, settings))
            {
                // The document is read only to drive validation; malformed XML still throws rather
                // than being listed.
                XDocument.Load(reader);
                return errors;
            }
        }
    }
}
