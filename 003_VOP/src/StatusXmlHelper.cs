/*
 * Keeps six comma-separated flags per printer in an XML file whose path the caller supplies. The
 * read looks up the Printer element by its name attribute and copies up to six trimmed values over
 * a default of six "0". The write finds or adds that element, replaces its text and saves the
 * whole document. Both catch every exception and report it only as false.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VOP
{
    /// <summary>
    /// Keeps, per printer, which low-toner prompts have been shown, in a small XML file:
    /// &lt;Printers&gt;&lt;Printer name="..."&gt;0,1,0,0,0,0&lt;/Printer&gt;&lt;/Printers&gt;.
    /// </summary>
    public static class StatusXmlHelper
    {
        /// <summary>
        /// A read always returns this many slots, but a write stores however many entries the
        /// caller passes.
        /// </summary>
        private const int SlotCount = 6;

        /// <summary>
        /// Reads the printer's slots; a missing file or printer gives all "0" and false.
        /// </summary>
        public static bool GetShowTonerChangeTimes(string printerName, out string[] times, string path)
        {
            // Set before the try, so the out array is filled on every return path, exceptions
            // included.
            times = Enumerable.Repeat("0", SlotCount).ToArray();
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }
                XElement printer = XDocument.Load(path).Root.Elements("Printer").FirstOrDefault(e => (string)e.Attribute("name") == printerName);
                if (printer == null)
                {
                    return false;
                }
                string[] stored = printer.Value.Split(',');
                // A stored "1,0" fills slots 0 and 1 and leaves 2 to 5 at "0"; any values past the
                // sixth are ignored.
                for (int i = 0; i < SlotCount && i < stored.Length; i++)
                {
                    times[i] = stored[i].Trim();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SetShowTonerChangeTimes(string printerName, string[] times, string path)
        {
            try
            {
                XDocument doc = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("Printers"));
                // Only the first Printer element with this name is replaced, so any duplicates
                // keep their old text.
                XElement printer = doc.Root.Elements("Printer").FirstOrDefault(e => (string)e.Attribute("name") == printerName);
                if (printer == null)
                {
                    printer = new XElement("Printer", new XAttribute("name", printerName));
                    doc.Root.Add(printer);
                }
                printer.Value = string.Join(",", times);
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                doc.Save(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
