/*
 * Serves localized strings from a spreadsheet through the standard ResourceManager lookup. On the
 * first lookup, LoadResources reads the Localization sheet, where each row carries a text id and
 * the other column headers act as culture names. It pivots that sheet into one resource set per
 * culture. InternalGetResourceSet then returns the set for the requested culture or its direct
 * parent. Languages reads the Language sheet once and caches the list. Both caches share one lock
 * and are stored only after a complete read, so concurrent first calls read the file once.
 */
using BMS.MVVM.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Globalization;
using System.IO;
using Ixledex.XlsX;
using Ixledex.XlsX.Models;

namespace BMS.MVVM.ViewModels
{
    /// <summary>
    /// Read-only view over an already loaded id-to-text map; Close and Dispose have nothing to
    /// release because the reader holds no stream.
    /// </summary>
    class XlsxResourceReader : IResourceReader
    {
        readonly Dictionary<string, string> values;

        public XlsxResourceReader(Dictionary<string, string> values)
        {
            this.values = values;
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            // The enumerator of Dictionary<string, string> implements IDictionaryEnumerator, so
            // the map's own enumerator is returned.
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Resource set for one culture; CultureName records the header it was built from.
    /// </summary>
    class XlsxResourceSet : ResourceSet
    {
        public XlsxResourceSet(string cultureName, Dictionary<string, string> values)
            : base(new XlsxResourceReader(values))
        {
            CultureName = cultureName;
        }

        public string CultureName { get; }

        public override Type GetDefaultReader()
        {
            return typeof(XlsxResourceReader);
        }
    }

    public class XlsxResourceManager : ResourceManager, IResourceManager
    {
        /// <summary>
        /// Culture name to resource set; null until LoadResources completes a full read.
        /// </summary>
        private Dictionary<string, XlsxResourceSet> resourceSets;
        /// <summary>
        /// Guards both lazy caches, the languages list and the resource sets.
        /// </summary>
        private readonly object lockObject = new object();
        private readonly string fileName;
        /// <summary>
        /// Cached Language sheet rows; null until the first Languages call succeeds.
        /// </summary>
        private IList<Language> languages;

        /// <summary>
        /// Checks the path up front, so a null or absent file fails at construction; the file
        /// itself is not read until the first lookup.
        /// </summary>
        public XlsxResourceManager(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(nameof(fileName));

            if (!File.Exists(fileName))
                throw new ArgumentException("The localization file is missing: " + fileName);

            this.fileName = fileName;
        }

        public IList<Language> Languages()
        {
            lock (lockObject)
            {
                // Later calls return the same cached list instance.
                if (languages != null)
                    return languages;

                // Every row must supply an id, a name and an image.
                var columns = new List<IColumnSettings<Language>>
                {
                    new ColumnSettings<Language, string>("id", (m, v) => m.Id = v) { Required = true },
                    new ColumnSettings<Language, string>("name", (m, v) => m.Name = v) { Required = true },
                    new ImageColumnSettings<Language>("image", (m, v) => m.Image = v) { Required = true }
                };

                var settings = new WsSettings<Language>("Language", columns);

                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (var reader = new ExcelExtension(stream))
                {
                    // ToList reads the whole sheet while the stream is still open; if reading
                    // throws, languages stays null and the next call retries.
                    languages = reader.ReadSheet(settings).ToList();
                    return languages;
                }
            }
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            lock (lockObject)
            {
                // Builds all cultures on the first call; later calls return at once.
                LoadResources();

                var cultureName = culture.Name;

                if (resourceSets.TryGetValue(cultureName, out var set))
                    return set;

                // Only one parent level is tried: a request for de-DE with only a de column
                // returns the de set, but nothing beyond de is consulted.
                if (tryParents && culture.Parent != null && resourceSets.TryGetValue(culture.Parent.Name, out var parentSet))
                    return parentSet;

                // A miss on both the culture and its direct parent throws instead of returning
                // null.
                throw new MissingManifestResourceException("Could not find the language: " + cultureName);
            }
        }

        void LoadResources()
        {
            if (resourceSets != null)
                return;

            // Filled locally and kept only once the file has been read, so a failed load is
            // tried again on the next lookup.
            var sets = new Dictionary<string, XlsxResourceSet>();

            // Header name to that culture's id-to-text map, with one entry per extra column
            // header.
            var headerDict = new Dictionary<string, Dictionary<string, string>>();

            // Only the id column is declared; the remaining headers are created on demand by
            // CreateColumnSettingFunc.
            var columns = new List<IColumnSettings<LanguageResource>>
            {
                new ColumnSettings<LanguageResource, string>("id", (m, v) => m.Id = v) { Required = true }
            };

            var settings = new WsSettings<LanguageResource>("Localization", columns)
            {
                CreateColumnSettingFunc = headerName =>
                {
                    // TryAdd keeps the first map if a header name appears again.
                    headerDict.TryAdd(headerName, new Dictionary<string, string>());
                    // The setter captures headerName, so each cell lands in the row's Values under
                    // its own column header.
                    return new ColumnSettings<LanguageResource, string>(headerName, (m, v) => m.AddValue(headerName, v));
                }
            };

            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (var reader = new ExcelExtension(stream))
            {
                // Each row yields one id plus its per-header texts, which are pivoted into the
                // per-culture maps.
                foreach (var m in reader.ReadSheet(settings))
                {
                    var id = m.Id;

                    foreach (var pair in m.Values)
                    {
                        var name = pair.Key;
                        var value = pair.Value;

                        // Empty cells are skipped, so a culture with no text for an id simply
                        // lacks that entry; names that are not known headers are skipped too.
                        if (string.IsNullOrEmpty(value) || !headerDict.TryGetValue(name, out var culture))
                            continue;

                        // The first text wins when an id repeats: two rows with id Ok holding OK
                        // and then Okay in the same culture leave OK.
                        culture.TryAdd(id, value);
                    }
                }

                // Every header gets a set, even one whose cells were all empty.
                foreach (var pair in headerDict)
                {
                    sets.Add(pair.Key, new XlsxResourceSet(pair.Key, pair.Value));
                }
            }

            resourceSets = sets;
        }
    }
}
