// Stand-in for a PDF renderer and printer (Spire.Pdf): a plain library. LoadFromFile reads the
// file and takes each page's size from its /MediaBox (A4 when none is found); Print sends nothing
// anywhere, as there is no printer here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Pdf.Print;

namespace Spire.Pdf
{
    public class PdfDocument : IDisposable
    {
        /// <summary>A4 in points.</summary>
        public static readonly SizeF DefaultPageSize = new SizeF(595f, 842f);

        public PdfDocument()
        {
            Pages = new PdfPageCollection();
            PrintSettings = new PdfPrintSettings();
        }

        public string FileName { get; private set; }
        public PdfPageCollection Pages { get; private set; }
        public PdfPrintSettings PrintSettings { get; private set; }

        /// <summary>How many times Print was called on this document.</summary>
        public int PrintCount { get; private set; }

        /// <summary>Reads the file (FileNotFoundException when it is missing) and lists its pages.</summary>
        public void LoadFromFile(string fileName)
        {
            if (fileName == null) throw new ArgumentNullException(nameof(fileName));
            if (!File.Exists(fileName)) throw new FileNotFoundException("PDF dosyası bulunamadı.", fileName);
            byte[] bytes = File.ReadAllBytes(fileName);
            FileName = fileName;
            Pages = new PdfPageCollection();
            foreach (SizeF size in ReadPageSizes(bytes))
                Pages.Add(new PdfPageBase(size));
            if (Pages.Count == 0)
                Pages.Add(new PdfPageBase(DefaultPageSize));
        }

        /// <summary>No printer here: it only counts the call.</summary>
        public void Print()
        {
            PrintCount++;
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            Close();
        }

        private static readonly Regex MediaBox = new Regex(
            @"/MediaBox\s*\[\s*(-?[\d.]+)\s+(-?[\d.]+)\s+(-?[\d.]+)\s+(-?[\d.]+)\s*\]",
            RegexOptions.CultureInvariant);

        /// <summary>Each /MediaBox found in the file, in order (inherited boxes are not resolved).</summary>
        private static List<SizeF> ReadPageSizes(byte[] bytes)
        {
            var sizes = new List<SizeF>();
            string text = Encoding.GetEncoding(28591).GetString(bytes);
            foreach (Match m in MediaBox.Matches(text))
            {
                if (TryNumber(m.Groups[1].Value, out float x0) && TryNumber(m.Groups[2].Value, out float y0)
                    && TryNumber(m.Groups[3].Value, out float x1) && TryNumber(m.Groups[4].Value, out float y1))
                {
                    float w = Math.Abs(x1 - x0), h = Math.Abs(y1 - y0);
                    if (w > 0 && h > 0) sizes.Add(new SizeF(w, h));
                }
            }
            return sizes;
        }

        private static bool TryNumber(string s, out float value)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }

    public class PdfPageBase
    {
        public PdfPageBase(SizeF size)
        {
            Size = size;
        }

        /// <summary>Page size in points.</summary>
        public SizeF Size { get; private set; }
    }

    public class PdfPageCollection : IEnumerable<PdfPageBase>
    {
        private readonly List<PdfPageBase> pages = new List<PdfPageBase>();

        public int Count { get { return pages.Count; } }

        public PdfPageBase this[int index] { get { return pages[index]; } }

        internal void Add(PdfPageBase page)
        {
            pages.Add(page);
        }

        public IEnumerator<PdfPageBase> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return pages.GetEnumerator();
        }
    }
}
