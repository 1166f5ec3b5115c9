using System;
using System.IO;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfEncoderClient
{
    /// <summary>
    /// Writes pictures into one PDF file, a page for each picture, each page the picture's size.
    /// The PDF is written with PDFsharp; each picture goes in as a JPEG (DCTDecode).
    /// </summary>
    public class PdfHelper : IDisposable
    {
        private PdfDocument m_document;
        private string m_path;

        public void Open(string path)
        {
            m_path = path;
            m_document = new PdfDocument();
        }

        /// <summary>
        /// rotate is the page rotation in degrees, a multiple of 90.
        /// </summary>
        public void AddImage(BitmapSource bitmap, int rotate)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.QualityLevel = 90;
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;

            XImage image = XImage.FromStream(stream);
            PdfPage page = m_document.AddPage();
            // BitmapSource.Width and Height are in 1/96 inch, a PDF point is 1/72 inch.
            double width = bitmap.Width * 72.0 / 96.0;
            double height = bitmap.Height * 72.0 / 96.0;
            page.Width = XUnit.FromPoint(width);
            page.Height = XUnit.FromPoint(height);
            page.Rotate = rotate;
            using (XGraphics gfx = XGraphics.FromPdfPage(page))
            {
                gfx.DrawImage(image, 0, 0, width, height);
            }
        }

        /// <summary>
        /// Writes the file. An IOException is thrown when the file is in use.
        /// </summary>
        public void Close()
        {
            if (null != m_document)
            {
                m_document.Save(m_path);
                m_document.Dispose();
                m_document = null;
            }
        }

        public void Dispose()
        {
            if (null != m_document)
            {
                m_document.Dispose();
                m_document = null;
            }
        }
    }
}
