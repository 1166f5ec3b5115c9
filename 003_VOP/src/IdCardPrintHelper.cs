using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace VOP
{
    /// <summary>
    /// Hands pictures to the image print job that dll.PrintInit starts and dll.DoPrintIdCard prints.
    /// Each picture goes as a PNG file in the temp folder; Dispose (after DoPrintIdCard) deletes them.
    /// </summary>
    public class IdCardPrintHelper : IDisposable
    {
        private List<string> m_files = new List<string>();

        public bool AddImage(BitmapSource source)
        {
            string path = Path.Combine(Path.GetTempPath(), "vop_print_" + Guid.NewGuid().ToString("N") + ".png");
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (FileStream stream = File.Create(path))
            {
                encoder.Save(stream);
            }
            m_files.Add(path);
            return dll.AddImagePath(path);
        }

        public void Dispose()
        {
            foreach (string path in m_files)
            {
                File.Delete(path);
            }
            m_files.Clear();
        }
    }
}
