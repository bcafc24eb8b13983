/*
 * Builds a 60 x 40 mm single-page PDF label for one product barcode and sends it to be printed.
 * etiketUret calls etiketPdfOlustur, which trims the input, looks up urun_adi and fiyat in
 * urunler, builds a file name under allClass.digerDirectory() and passes the data to pdfYaz. Every
 * failure path writes its reason to durumLabel and returns null. pdfYaz draws the name, the price,
 * an optional Code 39 bar code and the barcode text, after etiketFontResolver.ayarla has
 * registered the resolver that PDFsharp needs to create fonts. The resolver maps any requested
 * family to the first matching font file found on disk.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Drawing.BarCodes;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Tekli Etiket Üret: girilen barkodun ürün adı, fiyatı ve barkodu ile bir PDF etiket yazar
    /// (diger/&lt;barkod&gt;.pdf) ve yazdırır.
    /// </summary>
    public class etiket_uret_tekli : Form
    {
        public string firma_id;
        public string personel_id;

        public TextBox barkodTextBox;
        public Button etiketUretButton;
        public Label durumLabel;
        /// <summary>Son üretilen etiketin yolu; son deneme başarısızsa null.</summary>
        public string sonEtiketYolu;

        allClass allFunction = new allClass();

        // Etiket boyutu: 60 x 40 mm.
        const double etiketGenislikMm = 60;
        /// <summary>
        /// At 72/25.4 points per millimetre, the page is about 170.1 x 113.4 pt. pdfYaz places the
        /// name at y 4–26, the price at y 27–47, the bar code at y 50–84 and the text line at y
        /// 86–98 within that height.
        /// </summary>
        const double etiketYukseklikMm = 40;
        // PDFsharp'ın Code 3 of 9 barkodunun kodlayabildiği karakterler ('*' başlangıç/bitiştir).
        const string code39Karakterleri = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

        public etiket_uret_tekli(string firma_id, string personel_id)
        {
            this.firma_id = firma_id;
            this.personel_id = personel_id;

            Text = "Tekli Etiket Üret";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 140);

            Label barkodLabel = new Label { Text = "Barkod :", Location = new Point(12, 16), Size = new Size(70, 22), TextAlign = ContentAlignment.MiddleLeft };
            barkodTextBox = new TextBox { Location = new Point(86, 16), Size = new Size(200, 22) };
            etiketUretButton = new Button { Text = "Etiket Üret", Location = new Point(296, 12), Size = new Size(110, 30) };
            etiketUretButton.Click += etiketUretButton_Click;
            durumLabel = new Label { Location = new Point(12, 54), Size = new Size(396, 76) };

            Controls.Add(barkodLabel);
            Controls.Add(barkodTextBox);
            Controls.Add(etiketUretButton);
            Controls.Add(durumLabel);
            // Pressing Enter in the barcode box runs the same click handler.
            AcceptButton = etiketUretButton;
        }

        private void etiketUretButton_Click(object sender, EventArgs e)
        {
            // The raw text is passed on; trimming and the empty check happen in etiketPdfOlustur.
            etiketUret(barkodTextBox.Text);
        }

        /// <summary>
        /// Etiketi üretir ve allClass.print ile yazdırır. PDF yolunu, barkod boşsa, ürün
        /// bulunamazsa veya PDF yazılamazsa null döndürür; sonuç durumLabel'a yazılır.
        /// </summary>
        public string etiketUret(string barkod)
        {
            // Printing happens only when a path came back; print receives it as a one-element
            // array.
            string yol = etiketPdfOlustur(barkod);
            if (yol != null)
                allFunction.print(new[] { yol });
            return yol;
        }

        /// <summary>
        /// Yalnızca PDF etiketi yazar (yazdırmaz): ürünü urunler'de barkoduyla bulur, adını, fiyatını
        /// (DoFormatLast2) ve barkodunu allClass.digerDirectory() altına &lt;barkod&gt;.pdf olarak
        /// yazar. PDF yolunu ya da null döndürür; sonuç durumLabel'a yazılır.
        /// </summary>
        public string etiketPdfOlustur(string barkod)
        {
            // Reset first so a failed attempt leaves null here instead of the previous label's
            // path.
            sonEtiketYolu = null;
            // A null input becomes empty; "  123 " becomes "123", which is used both in the query
            // and in the file name.
            barkod = (barkod ?? "").Trim();
            if (barkod.Length == 0)
            {
                durumLabel.Text = "Lütfen bir barkod giriniz.";
                return null;
            }

            string urunAdi;
            string fiyat;
            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                // With duplicate barcodes, TOP 1 without ORDER BY returns one matching row, and
                // which one is not fixed by the query.
                SqlDataAdapter da = new SqlDataAdapter("SELECT TOP 1 urun_adi,fiyat FROM urunler WHERE urun_barkodu=@urun_barkodu", con);
                da.SelectCommand.Parameters.AddWithValue("@urun_barkodu", barkod);
                DataSet ds = new DataSet();
                da.Fill(ds, "urun");

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                if (ds.Tables["urun"].Rows.Count == 0)
                {
                    durumLabel.Text = "Bu barkoda ait ürün bulunamadı : " + barkod;
                    return null;
                }

                DataRow dr = ds.Tables["urun"].Rows[0];
                urunAdi = dr["urun_adi"].ToString();
                // The price goes from text to float and is then formatted by DoFormatLast2 for
                // printing.
                fiyat = allFunction.DoFormatLast2(allFunction.convertStringToFloat(dr["fiyat"].ToString()));
            }
            catch (Exception ex)
            {
                // Covers connection, query and price-conversion errors; nothing has been written
                // to disk at this point.
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Etiket için ürün bilgisi alınamadı.");
                durumLabel.Text = "Ürün bilgisi alınamadı : " + ex.Message;
                return null;
            }

            try
            {
                allFunction.digerDirectoryControl();
                // Dosya adında kullanılamayan karakterler '_' olur.
                string dosyaAdi = barkod;
                // Example: "12/34" becomes "12_34.pdf". A barcode of "12_34" maps to the same file
                // name.
                foreach (char c in Path.GetInvalidFileNameChars())
                    dosyaAdi = dosyaAdi.Replace(c, '_');
                string yol = allFunction.digerDirectory() + dosyaAdi + ".pdf";

                // Errors from pdfYaz, such as no usable font file or a failed write, land in the
                // catch below.
                pdfYaz(yol, barkod, urunAdi, fiyat);

                // Set only after the PDF is saved, so it never points to an unwritten label.
                sonEtiketYolu = yol;
                durumLabel.Text = "Etiket üretildi : " + yol;
                return yol;
            }
            catch (Exception ex)
            {
                allFunction.hatayiLogla(ex, "Etiket PDF dosyası yazılamadı.");
                durumLabel.Text = "Etiket üretilemedi : " + ex.Message;
                return null;
            }
        }

        private static void pdfYaz(string yol, string barkod, string urunAdi, string fiyat)
        {
            // Must run before any XFont is created, because PDFsharp 6 Core finds fonts only
            // through a registered IFontResolver.
            etiketFontResolver.ayarla();

            using (PdfDocument belge = new PdfDocument())
            {
                belge.Info.Title = "Etiket " + barkod;
                PdfPage sayfa = belge.AddPage();
                sayfa.Width = XUnit.FromMillimeter(etiketGenislikMm);
                sayfa.Height = XUnit.FromMillimeter(etiketYukseklikMm);
                // About 170.1 pt. Each text rectangle is inset 4 pt on both sides, so its width is
                // about 162.1 pt.
                double w = sayfa.Width.Point;

                using (XGraphics gfx = XGraphics.FromPdfPage(sayfa))
                {
                    // The Bold styles reach etiketFontResolver.ResolveTypeface with bold set to
                    // true.
                    XFont adFont = new XFont(etiketFontResolver.aile, 8, XFontStyleEx.Bold);
                    XFont fiyatFont = new XFont(etiketFontResolver.aile, 14, XFontStyleEx.Bold);
                    XFont barkodFont = new XFont(etiketFontResolver.aile, 7, XFontStyleEx.Regular);

                    // Ürün adı: en fazla iki satır, ortalı.
                    XTextFormatter tf = new XTextFormatter(gfx);
                    tf.Alignment = XParagraphAlignment.Center;
                    tf.DrawString(urunAdi, adFont, XBrushes.Black, new XRect(4, 4, w - 8, 22));

                    // Fiyat.
                    gfx.DrawString(fiyat, fiyatFont, XBrushes.Black, new XRect(4, 27, w - 8, 20), XStringFormats.Center);

                    // Barkod: PDFsharp'ta Code 3 of 9 (küçük harfler büyütülür). Kodlanamayan
                    // karakter içeren barkodlarda yalnızca barkod metni yazılır.
                    string kod = barkod.ToUpperInvariant();
                    // Example: "ab-12" becomes "AB-12" and gets a bar code; "AB_12" fails because
                    // '_' is not in the list, so only the text line is drawn.
                    if (code39Uygun(kod))
                    {
                        // Verilen nokta barkodun sol üst köşesidir.
                        BarCode bc = BarCode.FromType(CodeType.Code3of9Standard, kod, new XSize(w - 12, 34));
                        // The bar code draws no text of its own; the readable line is drawn
                        // separately below, in the original case.
                        bc.TextLocation = TextLocation.None;
                        // The bar code spans x 6 to w-6 and y 50 to 84 (34 pt tall), leaving room
                        // for the text line that starts at y 86.
                        gfx.DrawBarCode(bc, XBrushes.Black, barkodFont, new XPoint(6, 50));
                    }
                    // Drawn whether or not the bar code was drawn, using barkod as entered rather
                    // than the upper-cased kod.
                    gfx.DrawString(barkod, barkodFont, XBrushes.Black, new XRect(4, 86, w - 8, 12), XStringFormats.Center);
                }

                // Saved inside the using block, so the file is written before the document is
                // disposed.
                belge.Save(yol);
            }
        }

        /// <summary>
        /// '*' is not in the list, so a barcode containing it is rejected. An empty string would
        /// pass, but etiketPdfOlustur never sends one.
        /// </summary>
        private static bool code39Uygun(string kod)
        {
            foreach (char c in kod)
                if (code39Karakterleri.IndexOf(c) < 0)
                    return false;
            return true;
        }
    }

    /// <summary>
    /// PDFsharp 6 (Core) işletim sistemi yazı tiplerini kendisi bulmaz; bu çözücü etiket için
    /// DejaVu Sans / Liberation Sans (Linux) veya Arial (Windows) dosyasını okur. Hangi aile adı
    /// istenirse istensin bulunan ilk yazı tipi kullanılır.
    /// </summary>
    public class etiketFontResolver : IFontResolver
    {
        /// <summary>
        /// The family name given to XFont. ResolveTypeface ignores the requested name, so this
        /// value only labels the request.
        /// </summary>
        public const string aile = "Etiket Sans";
        /// <summary>
        /// Serialises ayarla so that two threads cannot both see a null resolver and both assign
        /// one.
        /// </summary>
        static readonly object kilit = new object();

        /// <summary>
        /// Candidates in priority order. The Windows entry is last and is an empty string when the
        /// Fonts folder path is empty; ilkVarOlan skips empty entries.
        /// </summary>
        static string[] normalAdaylar()
        {
            string windowsFonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            return new[]
            {
                "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
                "/usr/share/fonts/dejavu/DejaVuSans.ttf",
                "/usr/share/fonts/TTF/DejaVuSans.ttf",
                "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf",
                "/usr/share/fonts/truetype/liberation2/LiberationSans-Regular.ttf",
                "/usr/share/fonts/liberation/LiberationSans-Regular.ttf",
                string.IsNullOrEmpty(windowsFonts) ? "" : Path.Combine(windowsFonts, "arial.ttf"),
            };
        }

        static string[] kalinAdaylar()
        {
            string windowsFonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            return new[]
            {
                "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf",
                "/usr/share/fonts/dejavu/DejaVuSans-Bold.ttf",
                "/usr/share/fonts/TTF/DejaVuSans-Bold.ttf",
                "/usr/share/fonts/truetype/liberation/LiberationSans-Bold.ttf",
                "/usr/share/fonts/truetype/liberation2/LiberationSans-Bold.ttf",
                "/usr/share/fonts/liberation/LiberationSans-Bold.ttf",
                string.IsNullOrEmpty(windowsFonts) ? "" : Path.Combine(windowsFonts, "arialbd.ttf"),
            };
        }

        /// <summary>
        /// Returns the first existing path, or null if none exists.
        /// </summary>
        static string ilkVarOlan(string[] adaylar)
        {
            foreach (string aday in adaylar)
                if (aday.Length > 0 && File.Exists(aday))
                    return aday;
            return null;
        }

        /// <summary>Başka bir çözücü atanmamışsa bunu PDFsharp'a bir kez tanıtır.</summary>
        public static void ayarla()
        {
            // Only the first assignment takes effect. If some other resolver is already set, it
            // stays, and this class is not used.
            lock (kilit)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new etiketFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            // The candidate lists are rebuilt and checked on disk on every call.
            string normal = ilkVarOlan(normalAdaylar());
            // Without a regular font file, no face is returned, even for a bold request.
            if (normal == null)
                return null;
            if (bold)
            {
                string kalin = ilkVarOlan(kalinAdaylar());
                if (kalin != null)
                    return new FontResolverInfo(kalin, false, italic);
                // Fallback: the regular file with simulated bold (the second argument).
                return new FontResolverInfo(normal, true, italic);
            }
            return new FontResolverInfo(normal, false, italic);
        }

        // Yüz adı, ResolveTypeface'in döndürdüğü dosya yoludur.
        public byte[] GetFont(string faceName)
        {
            // faceName is the file path chosen in ResolveTypeface, because FontResolverInfo was
            // built from that path; the whole file is read on each call.
            return File.ReadAllBytes(faceName);
        }
    }
}
