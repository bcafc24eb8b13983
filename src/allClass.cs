/*
 * Shared helpers for a Windows Forms app: two-decimal formatting, base64 image decoding, PDF
 * printing through the shell or Spire.Pdf, timestamped text logs in the application folder,
 * creation of fixed subfolders, and SQL Server helpers. The SQL helpers read a firm's currency,
 * insert audit rows, convert prices with daily exchange rates and compute a product's stock from
 * sales and purchase-invoice tables. Timestamps come from the class's getNowDate and getNowTime,
 * connections from connectToDB, and numeric database text goes through convertStringToFloat. Most
 * caught failures are written through hatayiLogla rather than rethrown, so callers see null, an
 * empty result or nothing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using DocumentFormat.OpenXml.Packaging;

using System.Diagnostics;

namespace WindowsFormsApplication2
{
    partial class allClass
    {
        /// <summary>
        /// Uses the current culture's decimal separator and always keeps two decimals, so 3.456
        /// gives "3.46" and 2 gives "2.00".
        /// </summary>
        public string DoFormatLast2(double myNumber)
        {
            string s = string.Format("{0:0.00}", myNumber);
            return s;
        }

        /// <summary>
        /// Any failure, whether bad base64 or bytes that are not an image, is logged and turns into
        /// a null return, so callers must check for null before drawing.
        /// </summary>
        public Image Base64ToImageForSalesInvoice(string base64)
        {
            try
            {
                byte[] imageBytes = Convert.FromBase64String(base64);
                // The stream is left open: the image reads from it for as long as it is used.
                var ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
                Image image = Image.FromStream(ms);
                return image;
            }
            catch (Exception ex)
            {
                hatayiLogla(ex);
            }
            return null;
        }

        /// <summary>
        /// Hands each non-empty path to the shell's "PrintTo" verb, so the printing is done by
        /// whatever application is registered for that file type. The current default printer's
        /// name is the argument. A failure on one file shows a message and is logged, and the loop
        /// goes on with the next file.
        /// </summary>
        public void print(string[] FileNames)
        {
            foreach (string FileName in FileNames)
            {
                if (!String.IsNullOrEmpty(FileName))
                {
                    using (Process process = new Process())
                    {
                        try
                        {
                            // Only used to read the printer name: a new PrintDocument's settings
                            // start on the system default printer.
                            PrintDocument printDoc = new PrintDocument();

                            ProcessStartInfo info = new ProcessStartInfo
                            {
                                UseShellExecute = true,
                                FileName = FileName,
                                Verb = "PrintTo",
                                CreateNoWindow = true,
                                Arguments = "\"" + printDoc.PrinterSettings.PrinterName + "\"",
                                WindowStyle = ProcessWindowStyle.Hidden
                            };
                            process.StartInfo = info;

                            process.Start();
                            // Waits at most five seconds per file. Close only releases the handle,
                            // so a printing application that is still running keeps running.
                            process.WaitForExit(5000);
                            process.Close();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Yazdırma işlemi esnasında bir hata meydana geldi. Bilgisayarınızda Adobe Reader uygulamasını kurmanız veya .pdf dosyaları için varsayılan seçmeniz gerekmektedir.", "Yazdırma işlemi başlatılamadı.");
                            hatayiLogla(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints each PDF with Spire.Pdf on a custom paper 840 hundredths of an inch (8.4 in)
        /// wide, in black and white at actual size. The try wraps the whole loop, so the first
        /// failing file stops all files after it.
        /// </summary>
        private void yeniPrint(string[] FileNames)
        {
            try
            {
                foreach (string FileName in FileNames)
                {
                    if (!String.IsNullOrEmpty(FileName))
                    {
                        Spire.Pdf.PdfDocument doc = new Spire.Pdf.PdfDocument();
                        doc.LoadFromFile(FileName);

                        // The paper height comes from the first page only, and every page of the
                        // document is printed on that size.
                        SizeF size = doc.Pages[0].Size;
                        PaperSize customPaperSize = new PaperSize("Custom", 840, (int)size.Height);
                        // RawKind 0 marks the size as custom rather than a standard paper kind.
                        customPaperSize.RawKind = 0;

                        doc.PrintSettings.Color = false;

                        doc.PrintSettings.PaperSize = customPaperSize;
                        doc.PrintSettings.SelectSinglePageLayout(Spire.Pdf.Print.PdfSinglePageScalingMode.ActualSize, false, 100f);

                        doc.PrintSettings.SetPaperMargins(10, 0, 0, 10);
                        // StandardPrintController prints without the progress dialog that WinForms
                        // shows by default.
                        doc.PrintSettings.PrintController = new StandardPrintController();

                        doc.Print();
                        doc.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Yazdırma işlemi esnasında bir hata meydana geldi. Uygulama klasörünüzde Spire.Pdf.dll ve Spire.License.dll dosyalarının olup olmadığını kontrol ediniz. Yoksa web sitemizden güncel uygulamayı indirerek yalnızca .dll dosyalarını klasöre kopyalayınız.", "Bir hata ile karşılaşıldı");
                hatayiLogla(ex);
            }
        }

        /// <summary>
        /// Appends one line of the form "Date: d Time : t Text : text" to pW.txt in the application
        /// folder. Both branches write the same line; the first branch also creates the file.
        /// </summary>
        public void teraziYazdir(string text)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "pW.txt";

            String date = getNowDate();
            String time = getNowTime();
            String logSatiri = "Date: " + date + " Time : " + time;

            if (!File.Exists(path))
            {
                // Dispose releases the handle from File.Create, so the StreamWriter below can open
                // the same file.
                File.Create(path).Dispose();
                using (TextWriter tw = new StreamWriter(path))
                {
                    logSatiri = logSatiri + " Text : " + text;

                    tw.WriteLine(logSatiri);
                    tw.Close();
                }
            }
            else if (File.Exists(path))
            {
                using (StreamWriter tw = new StreamWriter(path, true))
                {
                    logSatiri = logSatiri + " Text : " + text;

                    tw.WriteLine(logSatiri);
                    tw.Close();
                }
            }
        }

        /// <summary>
        /// Appends one entry to logGaldaRex.txt in the application folder. Either argument may be
        /// null. If both are null, only the timestamp is written.
        /// </summary>
        public void hatayiLogla(Exception e, String text = null)
        {
            // The file lives next to the executable, so the process needs write access to the
            // application folder.
            string path = AppDomain.CurrentDomain.BaseDirectory + "logGaldaRex.txt";

            String date = getNowDate();
            String time = getNowTime();
            String logSatiri = "Date: " + date + " Time : " + time;

            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
                using (TextWriter tw = new StreamWriter(path))
                {
                    if (e != null)
                    {
                        // No space separates the time from "Error Message", and the message, stack
                        // trace and inner exception are joined with "\n". One entry can therefore
                        // span several lines of the file. "Occurred On" repeats the current time
                        // in DateTime's default format.
                        logSatiri = logSatiri + "Error Message: " + e.Message + "\nStack Trace: " + e.StackTrace + "\n" + (e.InnerException != null ? ("Inner Exception: " + e.InnerException.Message + "\n") : "") + string.Format("Occurred On: {0}", DateTime.Now);
                    }
                    // With e null and text "x", the line is "Date: d Time : t Text : x".
                    if (text != null)
                        logSatiri = logSatiri + " Text : " + text;

                    tw.WriteLine(logSatiri);
                    tw.Close();
                }
            }
            else if (File.Exists(path))
            {
                using (StreamWriter tw = new StreamWriter(path, true))
                {
                    if (e != null)
                    {
                        logSatiri = logSatiri + "Error Message: " + e.Message + "\nStack Trace: " + e.StackTrace + "\n" + (e.InnerException != null ? ("Inner Exception: " + e.InnerException.Message + "\n") : "") + string.Format("Occurred On: {0}", DateTime.Now);
                    }
                    if (text != null)
                        logSatiri = logSatiri + " Text : " + text;

                    tw.WriteLine(logSatiri);
                    tw.Close();
                }
            }
        }

        /// <summary>
        /// Creates the folder under the application folder if it is absent. The other
        /// ...DirectoryControl methods follow the same pattern for their own folder names.
        /// </summary>
        public void excelDirectoryControl()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "Excel Dosyaları";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void pdfSatisFisiDirectoryControl()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "Satış Fişleri";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void downloadDataFilesDirectoryControl()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "downloadedData";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void urunResmiDirectoryControl()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "productImages";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Unlike the folder-creating methods, the path returned here ends with "/" so a file name
        /// can be appended directly. It does not create the folder; urunResmiDirectoryControl does
        /// that.
        /// </summary>
        public String urunResimDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory + "productImages/";
        }

        public void personelResmiDirectoryControl()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "staffImages";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void digerDirectoryControl()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory + "diger";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }


        public String personelResmiDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory + "staffImages/";
        }

        public String digerDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory + "diger/";
        }

        /// <summary>
        /// Accepts only 10 or 11 characters. An 11-character value loses its first character, and
        /// the rest must start with "5". For example, "05321234567" gives "5321234567",
        /// "5321234567" is returned as is, and "4321234567" or a 9-character value gives "". Digits
        /// are not checked, and a null phone throws.
        /// </summary>
        public string verifyPhoneNumber(string phone)
        {
            if (phone.Length > 9 && phone.Length < 12)
            {
                if (phone.Length == 11)
                    phone = phone.Substring(1, 10);
                if (phone.Substring(0, 1) == "5")
                    return phone;
                else
                    return "";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// True means the connection is null or in the Closed state. Any other state, such as Open
        /// or Broken, gives false.
        /// </summary>
        public bool checkConnectionStatus(SqlConnection con)
        {
            if (con == null || con.State == System.Data.ConnectionState.Closed)
                return true;

            return false;
        }

        /// <summary>
        /// Same decoding as Base64ToImageForSalesInvoice, except that the image's embedded color
        /// management data is used.
        /// </summary>
        public Image Base64ToImage(string base64String)
        {
            try
            {
                byte[] imageBytes = Convert.FromBase64String(base64String);
                // The stream is left open: the image reads from it for as long as it is used.
                var ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
                Image image = Image.FromStream(ms, true);
                return image;
            }
            catch (Exception ex)
            {
                hatayiLogla(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns para_birimi from the first uye_bilgileri row for the firm. Fill opens and closes
        /// the connection itself. If no row matches, Rows[0] throws; a NULL value comes back as "".
        /// </summary>
        public string getCurreny(string globalFirmaID)
        {
            SqlConnection con = connectToDB();

            string SQLCode = "SELECT para_birimi FROM uye_bilgileri WHERE firma_id=@firma_id";
            SqlDataAdapter da = new SqlDataAdapter(SQLCode, con);
            da.SelectCommand.Parameters.AddWithValue("@firma_id", globalFirmaID);
            DataSet dsproduct = new DataSet();
            da.Fill(dsproduct, "urun");

            DataRow dr = dsproduct.Tables["urun"].Rows[0];

            return dr.ItemArray.GetValue(0).ToString();
        }

        /// <summary>
        /// Strips double quotes, carets, forward slashes, asterisks and tabs, so "a/b*c" becomes
        /// "abc". Other characters are kept.
        /// </summary>
        public string ozelKarakterTemizle(string text)
        {
            text = text.Replace("\"", "");
            text = text.Replace("^", "");
            text = text.Replace("/", "");
            text = text.Replace("*", "");
            text = text.Replace("\t", "");
            return text;
        }

        /// <summary>
        /// Writes one row to hareket with the current date and time. The optional fields default to
        /// "", and null values throw at the Length checks.
        /// </summary>
        public void hareket_ekle(string personel_id, string hareket_tipi, string alan_1 = "", string alan_2 = "", string alan_3 = "", string alan_4 = "", string alan_5 = "")
        {
            string tarih = getNowDate();
            string saat = getNowTime();

            // Each field is cut to its first 50 characters before the insert. A 60-character value
            // keeps only characters 0 to 49.
            if (alan_1.Length > 50)
                alan_1 = alan_1.Substring(0, 50);

            if (alan_2.Length > 50)
                alan_2 = alan_2.Substring(0, 50);

            if (alan_3.Length > 50)
                alan_3 = alan_3.Substring(0, 50);

            if (alan_4.Length > 50)
                alan_4 = alan_4.Substring(0, 50);

            if (alan_5.Length > 50)
                alan_5 = alan_5.Substring(0, 50);

            SqlConnection con = connectToDB();
            con.Open();

            SqlCommand cmd;
            cmd = new SqlCommand("INSERT INTO hareket (personel_id,hareket_tipi,alan_1,alan_2,alan_3,alan_4,alan_5,tarih,saat) VALUES(@personel_id,@hareket_tipi,@alan_1,@alan_2,@alan_3,@alan_4,@alan_5,@simdiTarih,@simdiSaat)", con);

            cmd.Parameters.Add("@personel_id", System.Data.SqlDbType.Char);
            cmd.Parameters["@personel_id"].Value = personel_id;

            cmd.Parameters.Add("@hareket_tipi", System.Data.SqlDbType.Char);
            cmd.Parameters["@hareket_tipi"].Value = hareket_tipi;

            cmd.Parameters.Add("@alan_1", System.Data.SqlDbType.Char);
            cmd.Parameters["@alan_1"].Value = alan_1;

            cmd.Parameters.Add("@alan_2", System.Data.SqlDbType.Char);
            cmd.Parameters["@alan_2"].Value = alan_2;

            cmd.Parameters.Add("@alan_3", System.Data.SqlDbType.Char);
            cmd.Parameters["@alan_3"].Value = alan_3;

            cmd.Parameters.Add("@alan_4", System.Data.SqlDbType.Char);
            cmd.Parameters["@alan_4"].Value = alan_4;

            cmd.Parameters.Add("@alan_5", System.Data.SqlDbType.Char);
            cmd.Parameters["@alan_5"].Value = alan_5;

            cmd.Parameters.Add("@simdiTarih", System.Data.SqlDbType.Char);
            cmd.Parameters["@simdiTarih"].Value = tarih;

            cmd.Parameters.Add("@simdiSaat", System.Data.SqlDbType.Char);
            cmd.Parameters["@simdiSaat"].Value = saat;

            // The connection is closed even when the insert throws.
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Same insert pattern as hareket_ekle, but into personel_oturumlar and with no truncation
        /// of the values.
        /// </summary>
        public void addStaffMotions(string personel_id, string token, string process, string description, string products)
        {
            string tarih = getNowDate();
            string saat = getNowTime();
            SqlConnection con = connectToDB();
            con.Open();

            SqlCommand cmd;
            cmd = new SqlCommand("INSERT INTO personel_oturumlar (personel_id,token,process,description,products,tarih,saat) VALUES(@personel_id,@token,@process,@description,@products,@simdiTarih,@simdiSaat)", con);

            cmd.Parameters.Add("@personel_id", System.Data.SqlDbType.Char);
            cmd.Parameters["@personel_id"].Value = personel_id;

            cmd.Parameters.Add("@token", System.Data.SqlDbType.Char);
            cmd.Parameters["@token"].Value = token;

            cmd.Parameters.Add("@process", System.Data.SqlDbType.Char);
            cmd.Parameters["@process"].Value = process;

            cmd.Parameters.Add("@description", System.Data.SqlDbType.Char);
            cmd.Parameters["@description"].Value = description;

            cmd.Parameters.Add("@products", System.Data.SqlDbType.Char);
            cmd.Parameters["@products"].Value = products;

            cmd.Parameters.Add("@simdiTarih", System.Data.SqlDbType.Char);
            cmd.Parameters["@simdiTarih"].Value = tarih;

            cmd.Parameters.Add("@simdiSaat", System.Data.SqlDbType.Char);
            cmd.Parameters["@simdiSaat"].Value = saat;

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Column names cannot be passed as SQL parameters, so the name is bracket-quoted and any
        /// "]" is doubled, keeping it one identifier. For example, "USD" gives "[USD]" and "a]b"
        /// gives "[a]]b]".
        /// </summary>
        private static string kolonAdi(string kolon)
        {
            return "[" + kolon.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns {satis, satis_2, alis}, each multiplied by the rate stored in the column named
        /// after its unit; an empty unit falls back to para_birimi. First it tries today's latest
        /// gunluk_kur_uye row, otherwise the latest gunluk_kur row of any date. With neither row,
        /// or when no conversion is needed, the prices come back unchanged. For example, satis 10
        /// with unit "USD" and a USD column value of "30" gives 300.
        /// </summary>
        public float[] getPriceAsCurreny(float satis, float satis_2, float alis, string satis_birim, string satis_birim_2, string alis_birim, string para_birimi, string doviz_kur)
        {
            if (satis_birim.Length == 0) satis_birim = para_birimi;
            if (satis_birim_2.Length == 0) satis_birim_2 = para_birimi;
            if (alis_birim.Length == 0) alis_birim = para_birimi;

            // Converts only when doviz_kur is exactly "1" and at least one of the three units
            // differs from para_birimi.
            if (doviz_kur.Equals("1") && (!(satis_birim.Equals(para_birimi) && satis_birim_2.Equals(para_birimi)) || !alis_birim.Equals(para_birimi)))
            {
                SqlConnection con = connectToDB();
                // The column for every one of the three units, including one equal to para_birimi,
                // is selected and multiplied, so the rate table must have a column with each of
                // those names.
                SqlDataAdapter da = new SqlDataAdapter("SELECT TOP 1 " + kolonAdi(satis_birim) + "," + kolonAdi(satis_birim_2) + "," + kolonAdi(alis_birim) + " FROM gunluk_kur_uye WHERE kur_tarih=@kur_tarih ORDER BY id DESC", con);
                da.SelectCommand.Parameters.AddWithValue("@kur_tarih", getNowDate());
                DataSet dsproduct = new DataSet();
                da.Fill(dsproduct, "urun");
                int totalProducts = dsproduct.Tables["urun"].Rows.Count;

                if (checkConnectionStatus(con)) con.Close();

                if (totalProducts > 0)
                {
                    DataRow dr = dsproduct.Tables["urun"].Rows[0];
                    satis *= convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
                    satis_2 *= convertStringToFloat(dr.ItemArray.GetValue(1).ToString());
                    alis *= convertStringToFloat(dr.ItemArray.GetValue(2).ToString());
                }
                else
                {
                    da = new SqlDataAdapter("SELECT TOP 1 " + kolonAdi(satis_birim) + "," + kolonAdi(satis_birim_2) + "," + kolonAdi(alis_birim) + " FROM gunluk_kur ORDER BY id DESC", con);
                    dsproduct = new DataSet();
                    da.Fill(dsproduct, "urun");
                    totalProducts = dsproduct.Tables["urun"].Rows.Count;

                    if (!checkConnectionStatus(con)) con.Close();
                    if (totalProducts > 0)
                    {
                        DataRow dr = dsproduct.Tables["urun"].Rows[0];
                        satis *= convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
                        satis_2 *= convertStringToFloat(dr.ItemArray.GetValue(1).ToString());
                        alis *= convertStringToFloat(dr.ItemArray.GetValue(2).ToString());
                    }
                }
            }
            float[] prices = { satis, satis_2, alis };
            return prices;
        }

        /// <summary>
        /// Computes stock as purchases on active non-return invoices, plus purchase lines with no
        /// active invoice header, minus rows in alis_faturalari_iade, minus sales, minus quantities
        /// on active return invoices. For example, 100 + 20 - 5 - 60 - 10 gives 45. The caller
        /// supplies the connection, and Fill opens and closes it if it is closed.
        /// </summary>
        public float getStockMount(string urun_barkodu, SqlConnection con)
        {
            float satilan = 0;
            float alinan = 0;
            float alinanFaturasiz = 0;
            float iadeFatura = 0;
            float iadeAdet = 0;

            int totalProducts = 0;

            // A SUM with no GROUP BY always returns one row, which is NULL when there are no
            // sales. The empty-string check then keeps satilan at 0.
            SqlDataAdapter da = new SqlDataAdapter("SELECT SUM(adet) as satilan FROM satislar WHERE urun_barkodu=@urun_barkodu AND durum='1'", con);
            da.SelectCommand.Parameters.AddWithValue("@urun_barkodu ", urun_barkodu);
            DataSet dsproduct = new DataSet();
            da.Fill(dsproduct, "urun");
            totalProducts = dsproduct.Tables["urun"].Rows.Count;

            if (totalProducts > 0)
            {
                DataRow dr = dsproduct.Tables["urun"].Rows[0];

                if (dr.ItemArray.GetValue(0).ToString().Length > 0)
                    satilan = convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
            }

            totalProducts = 0;
            // With GROUP BY, no matching lines means no rows at all, which the row count check
            // handles. The invoice header is matched on number, date and firm together.
            da = new SqlDataAdapter("SELECT SUM(afu.adet) as gelenAdet FROM alis_faturalari_urunler afu,alis_faturalari_bilgiler afb WHERE afu.urun_barkodu=@urun_barkodu AND afb.fatura_no=afu.fatura_no AND afb.fatura_tarih=afu.fatura_tarih AND afb.firmalar_id=afu.firmalar_id AND afu.durum='1' AND afb.durum='1' AND afb.iade_fatura='0' GROUP BY afu.urun_barkodu", con);
            da.SelectCommand.Parameters.AddWithValue("@urun_barkodu ", urun_barkodu);
            dsproduct = new DataSet();
            da.Fill(dsproduct, "urun");
            totalProducts = dsproduct.Tables["urun"].Rows.Count;

            if (totalProducts > 0)
            {
                DataRow dr = dsproduct.Tables["urun"].Rows[0];

                if (dr.ItemArray.GetValue(0).ToString().Length > 0)
                {
                    alinan = convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
                }
            }

            totalProducts = 0;
            // Counts lines for which no active header exists with the same number, date and firm.
            // These lines fall outside both joined invoice sums.
            da = new SqlDataAdapter("SELECT SUM(afu.adet) as gelenFaturasizAdet FROM alis_faturalari_urunler afu WHERE afu.urun_barkodu=@urun_barkodu AND afu.durum='1' AND NOT EXISTS (SELECT afb.fatura_no FROM alis_faturalari_bilgiler afb WHERE afb.fatura_no=afu.fatura_no AND afb.fatura_tarih=afu.fatura_tarih AND afb.firmalar_id=afu.firmalar_id AND afb.durum='1')  GROUP BY afu.urun_barkodu", con);
            da.SelectCommand.Parameters.AddWithValue("@urun_barkodu ", urun_barkodu);
            dsproduct = new DataSet();
            da.Fill(dsproduct, "urun");
            totalProducts = dsproduct.Tables["urun"].Rows.Count;

            if (totalProducts > 0)
            {
                DataRow dr = dsproduct.Tables["urun"].Rows[0];

                if (dr.ItemArray.GetValue(0).ToString().Length > 0)
                {
                    alinanFaturasiz = convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
                }
            }

            totalProducts = 0;
            // Matches the purchase sum above, except that only headers marked iade_fatura='1' are
            // included. These quantities are subtracted.
            da = new SqlDataAdapter("SELECT SUM(afu.adet) as iadeFatura FROM alis_faturalari_urunler afu,alis_faturalari_bilgiler afb WHERE afb.fatura_no=afu.fatura_no AND afb.fatura_tarih=afu.fatura_tarih AND afb.firmalar_id=afu.firmalar_id AND afu.urun_barkodu=@urun_barkodu AND afb.durum='1' AND afu.durum='1' AND afb.iade_fatura='1' GROUP BY afu.urun_barkodu", con);
            da.SelectCommand.Parameters.AddWithValue("@urun_barkodu ", urun_barkodu);
            dsproduct = new DataSet();
            da.Fill(dsproduct, "urun");
            totalProducts = dsproduct.Tables["urun"].Rows.Count;

            if (totalProducts > 0)
            {
                DataRow dr = dsproduct.Tables["urun"].Rows[0];

                if (dr.ItemArray.GetValue(0).ToString().Length > 0)
                {
                    iadeFatura = convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
                }
            }

            totalProducts = 0;
            // Like the sales query, this SUM has no GROUP BY and can return a single NULL, which
            // leaves iadeAdet at 0.
            da = new SqlDataAdapter("SELECT SUM(adet) as iadeAdet FROM alis_faturalari_iade WHERE urun_barkodu=@urun_barkodu AND durum='1'", con);
            da.SelectCommand.Parameters.AddWithValue("@urun_barkodu ", urun_barkodu);
            dsproduct = new DataSet();
            da.Fill(dsproduct, "urun");
            totalProducts = dsproduct.Tables["urun"].Rows.Count;

            if (totalProducts > 0)
            {
                DataRow dr = dsproduct.Tables["urun"].Rows[0];

                if (dr.ItemArray.GetValue(0).ToString().Length > 0)
                {
                    iadeAdet = convertStringToFloat(dr.ItemArray.GetValue(0).ToString());
                }
            }

            return ((alinan + alinanFaturasiz) - iadeAdet) - satilan - iadeFatura;
        }

    }
}
