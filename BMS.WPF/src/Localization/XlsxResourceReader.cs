/*
 * Reads a text file of key=value lines into a Hashtable, and returns that table's enumerator. The
 * file is opened and closed inside GetEnumerator, so Close and Dispose have nothing to release.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;

namespace BMS.WPF.Localization
{
    class XlsxResourceReader : IResourceReader
    {
        private readonly string fileName;

        public XlsxResourceReader(string resourceFileName)
        {
            fileName = resourceFileName;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Close()
        {
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            var result = new Hashtable();

            using (var sr = new StreamReader(fileName))
                while (!sr.EndOfStream)
                {
                    var items = sr.ReadLine()?.Split('=');
                    // Lines without '=' are skipped. With more than one '=', only the text between
                    // the first and second is kept as the value.
                    if (items == null || items.Length < 2) continue;
                    // A repeated key makes Hashtable.Add throw.
                    result.Add(items[0], items[1]);
                }

            return result.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
