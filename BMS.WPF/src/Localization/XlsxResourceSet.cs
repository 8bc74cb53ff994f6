/*
 * A ResourceSet filled from the key=value file through XlsxResourceReader, when the base
 * constructor reads the reader's entries.
 */
using System;
using System.Resources;

namespace BMS.WPF.Localization
{
    public class XlsxResourceSet : ResourceSet
    {
        public XlsxResourceSet(string fileName) : base(new XlsxResourceReader(fileName))
        {
        }

        public override Type GetDefaultReader()
        {
            return typeof(XlsxResourceReader);
        }
    }
}
