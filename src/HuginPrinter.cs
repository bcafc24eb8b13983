/*
 * Prints a stored sale as a receipt on a networked Hugin cash register and handles the link to
 * that register. One shared HuginPrinter instance is created through GetInstance. Its constructor
 * opens a TCP connection and pairs with the register in MatchExDevice, which creates the printer
 * object that every later call uses. huginSatisYazdir reads the sale's lines, discount, service
 * fee and payment type from SQL Server and builds a JSONDocument. It prints that document, then
 * asks for card authorisation for each card amount and closes the receipt only when the paid
 * amounts add up to the total. disconnectToOKC clears the shared state so that the next
 * GetInstance builds a new, freshly paired instance.
 */
using Hugin.Common;
using Hugin.POS.CompactPrinter.FP300;
using Hugin.POS.Protocol;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    class HuginPrinter : IBridge
    {

        /// <summary>
        /// Lock object for the double-checked creation in GetInstance. _instance holds the single
        /// shared object, and disconnectToOKC sets it back to null.
        /// </summary>
        private static readonly object _lock = new object();
        private static HuginPrinter _instance;

        private SqlConnection con;
        private JsonSerializerSettings ignoreNullJSON;
        public IConnection conn;
        /// <summary>
        /// Stays null until MatchExDevice pairs successfully. Every register command in this class
        /// goes through it.
        /// </summary>
        public Hugin.POS.CompactPrinter.FP300.ICompactPrinter printer = null;
        string huginIP = null;
        string huginSerial = null;
        allClass allFunction = new allClass();
        public static Encoding DefaultEncoding = Encoding.GetEncoding(1254);
        public static IBridge bridge = null;
        /// <summary>
        /// Static, so the pairing state belongs to the process rather than to one instance. It is
        /// set only after a successful Connect in MatchExDevice and is reset by disconnectToOKC.
        /// </summary>
        public static bool isMatchedBefore = false;
        /// <summary>
        /// huginSatisYazdir does nothing unless this is true. It is set in connectToOKC only after
        /// pairing succeeded.
        /// </summary>
        public bool connectionStatus = false;
        private HuginPrinter(string ip, string okcID)
        {
            huginIP = ip;
            huginSerial = okcID;
            connectToOKC();
        }

        public Hugin.POS.CompactPrinter.FP300.ICompactPrinter Printer
        {
            get
            {
                return printer;
            }
        }

        /// <summary>
        /// Returns the existing instance when there is one, so ip and fiscalId take effect only on
        /// the first call after startup or after disconnectToOKC. If the constructor throws, the
        /// exception reaches the caller and no instance is stored.
        /// </summary>
        public static HuginPrinter GetInstance(string ip,string fiscalId)
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new HuginPrinter(ip,fiscalId);
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// The four departmanKdv arguments are register department numbers for VAT rates 0, 1, 10
        /// and 20. satisKodu selects the sale rows and is also printed as the receipt barcode.
        /// Every failure is caught at the end, shown in a message box and logged.
        /// </summary>
        public void huginSatisYazdir(int departmanKdv0, int departmanKdv1, int departmanKdv10, int departmanKdv20, string satisKodu)
        {
            try
            {
                if (connectionStatus == true)
                {
                    con = allFunction.connectToDB();
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    this.ignoreNullJSON = allFunction.ignoreNullJSON();

                    
                    List<JSONItem> jsonURUNList = new List<JSONItem>();
                    List<Adjustment> adjList = new List<Adjustment>();



                    // Only rows with durum=1 become receipt lines. When none match, huginSayi is
                    // 0: nothing is sent to the register and only the database connection is
                    // handled.
                    string huginSorgu = "SELECT urun_barkodu,adet,birim_fiyat,durum,satis_id,birim_alis,satis_sifresi FROM satislar WHERE satis_kodu=@satis_kodu AND durum=1";
                    SqlDataAdapter huginkomut = new SqlDataAdapter(huginSorgu, con);
                    huginkomut.SelectCommand.Parameters.AddWithValue("@satis_kodu", satisKodu);
                    DataSet dshuginkomut = new DataSet();
                    huginkomut.Fill(dshuginkomut, "urun");
                    int huginSayi = dshuginkomut.Tables["urun"].Rows.Count;
                    decimal huginTot = 0;
                    if (huginSayi > 0)
                    {
                        for (int i = 0; i < huginSayi; i++)
                        {
                            DataRow huginDataRow = dshuginkomut.Tables["urun"].Rows[i];
                            // ItemArray indexes follow the SELECT column order: 0 is urun_barkodu,
                            // 1 is adet and 2 is birim_fiyat.
                            string urunBarkodu = huginDataRow.ItemArray.GetValue(0).ToString();
                            decimal adet = allFunction.convertStringToDecimal(huginDataRow.ItemArray.GetValue(1).ToString());
                            decimal birimFiyat = allFunction.convertStringToDecimal(huginDataRow.ItemArray.GetValue(2).ToString());

                            // Looks up each line's product name and VAT rate separately. With TOP
                            // 1, only the first match is used if a barcode appears more than once.
                            string huginQuery = "SELECT TOP 1 urun_adi,kdv FROM urunler WHERE urun_barkodu=@urun_barkodu";
                            SqlDataAdapter huginkomut1 = new SqlDataAdapter(huginQuery, con);
                            huginkomut1.SelectCommand.Parameters.AddWithValue("@urun_barkodu", urunBarkodu);
                            DataSet dshuginkomut1 = new DataSet();
                            huginkomut1.Fill(dshuginkomut1, "urun");
                            int huginSayi1 = dshuginkomut1.Tables["urun"].Rows.Count;

                            // When the barcode is not in urunler, a generic name and 20% VAT are
                            // used, which puts the line in departmanKdv20.
                            string urunAdi = "Muhtelif Ürün";
                            int urunKdv = 20;
                            if (huginSayi1 > 0)
                            {
                                DataRow huginDataRow1 = dshuginkomut1.Tables["urun"].Rows[0];
                                urunAdi = huginDataRow1.ItemArray.GetValue(0).ToString();
                                urunKdv = allFunction.convertStringToInteger(huginDataRow1.ItemArray.GetValue(1).ToString());
                                
                            }



                            int deptID = 4;
                            // Maps the VAT rate to a register department. 0 goes to departmanKdv0, 1
                            // to departmanKdv1 and 10 to departmanKdv10. 20 and any other rate go to
                            // departmanKdv20, so the initial 4 is always overwritten.
                            switch (urunKdv)
                            {
                                case 0:
                                    deptID = departmanKdv0;
                                    break;
                                case 1:
                                    deptID = departmanKdv1;
                                    break;
                                case 10:
                                    deptID = departmanKdv10;
                                    break;
                                case 20:
                                    deptID = departmanKdv20;
                                    break;
                                default:
                                    deptID = departmanKdv20;
                                    break;
                            }

                            int decim = 0;

                            // Status is 1 for a fractional quantity such as 1.5, where 1.5 % 1 is
                            // 0.5, and 0 for a whole quantity such as 2.
                            if ((adet % 1) != 0)
                            {
                                decim = 1;
                            }

                            // Id numbers the lines from 1 in query order. Quantity and Price are
                            // passed through convertStringToDecimal again via their string form.
                            jsonURUNList.Add(new JSONItem { Id = (i + 1), Barcode = urunBarkodu, Quantity = allFunction.convertStringToDecimal(adet.ToString()), Price = allFunction.convertStringToDecimal(birimFiyat.ToString()), Name = urunAdi, DeptId = deptID, Status = decim, Adj = null });
                            // The gross total is built from quantity times unit price. For
                            // example, 2 × 50 plus 1 × 100 gives 200.
                            huginTot += adet * birimFiyat;
                        }


                        // COALESCE turns null values into 0. A missing row also leaves both values
                        // at 0, so the total stays unchanged in either case.
                        SqlDataAdapter huginkomut2 = new SqlDataAdapter("SELECT COALESCE(iskonto_degeri,0),COALESCE(pos_komisyonu,0) FROM satislar_bilgi_diger WHERE satis_kodu=@satis_kodu", con);
                        huginkomut2.SelectCommand.Parameters.AddWithValue("@satis_kodu", satisKodu);
                        DataSet dshuginkomut2 = new DataSet();
                        huginkomut2.Fill(dshuginkomut2, "urun");
                        int huginSayi2 = dshuginkomut2.Tables["urun"].Rows.Count;

                        decimal iskonto = 0;
                        decimal pos_komisyon = 0;
                        if (huginSayi2 > 0)
                        {
                            DataRow huginRow1 = dshuginkomut2.Tables["urun"].Rows[0];
                            iskonto = allFunction.convertStringToDecimal(huginRow1.ItemArray.GetValue(0).ToString());
                            pos_komisyon = allFunction.convertStringToDecimal(huginRow1.ItemArray.GetValue(1).ToString());
                        }

                        // iskonto_degeri is applied as a percentage of the gross total. A 10 on a
                        // total of 200 gives a 20 adjustment and leaves 180.
                        decimal iskontoDegeri = (huginTot * iskonto) / 100;
                        if (iskontoDegeri > 0)
                        {
                            adjList.Add(new Adjustment { Amount = allFunction.convertStringToDecimal(iskontoDegeri.ToString()) });
                            huginTot = huginTot - iskontoDegeri;
                        }

                        if (pos_komisyon > 0)
                        {

                            // The service fee becomes its own line with quantity 1 in the
                            // departmanKdv20 department. It is added after the discount, so 180 + 5
                            // gives 185.
                            jsonURUNList.Add(new JSONItem { Id = huginSayi + 1, Barcode = "", Quantity = 1, Price = allFunction.convertStringToDecimal(pos_komisyon.ToString()), Name = "Hizmet Bedeli", DeptId = departmanKdv20, Status = 0, Adj = null });
                            huginTot += pos_komisyon;
                        }

                        var paymentList = new List<PaymentInfo>();



                        // The first row's odeme_tipi decides the payment path. Rows[0] is read
                        // without a count check, so a sale with no satislar_bilgi row throws and
                        // ends in the catch below.
                        huginSorgu = "SELECT odeme_tipi FROM satislar_bilgi WHERE satis_kodu=@satis_kodu";
                        huginkomut = new SqlDataAdapter(huginSorgu, con);
                        huginkomut.SelectCommand.Parameters.AddWithValue("@satis_kodu", satisKodu);
                        dshuginkomut = new DataSet();
                        huginkomut.Fill(dshuginkomut, "urun");
                        DataRow huginDataRow2 = dshuginkomut.Tables["urun"].Rows[0];
                        string odemeTipi = huginDataRow2.ItemArray.GetValue(0).ToString().Trim();
                        List<decimal> posList = new List<decimal>();
                        decimal sonPaidTotal = 0;
                        // For "Nakit", the whole total becomes one cash payment that is sent
                        // inside the document. For "Pos", the total is only queued in posList and
                        // charged after printing.
                        if (odemeTipi.Equals("Nakit"))
                        {
                            sonPaidTotal += huginTot;
                            paymentList.Add(new PaymentInfo { Type = PaymentType.CASH, Index = 0, PaidTotal = allFunction.convertStringToDecimalLast2(huginTot.ToString()) });
                        }
                        else if (odemeTipi.Equals("Pos"))
                        {
                            posList.Add(allFunction.convertStringToDecimal(huginTot.ToString()));
                        }
                        else if (odemeTipi == "Açık Hesap")
                        {
                            // For "Açık Hesap", the payments are the active odemeler rows whose
                            // note contains the sale code anywhere in the text.
                            huginSorgu = "SELECT odeme_id,odeme_tipi,tutar FROM odemeler WHERE odeme_notu LIKE @satis_kodu AND durum='1'";
                            huginkomut = new SqlDataAdapter(huginSorgu, con);
                            huginkomut.SelectCommand.Parameters.AddWithValue("@satis_kodu", "%" + satisKodu + "%");
                            dshuginkomut = new DataSet();
                            huginkomut.Fill(dshuginkomut, "urun");
                            int huginSayi3 = dshuginkomut.Tables["urun"].Rows.Count;

                            decimal toplamBedel = 0;


                            if (huginSayi3 > 0)
                            {
                                for (int i = 0; i < huginSayi3; i++)
                                {
                                    DataRow huginDataRow3 = dshuginkomut.Tables["urun"].Rows[i];

                                    string satirOdemeTipi = huginDataRow3.ItemArray.GetValue(1).ToString();
                                    string tutar = huginDataRow3.ItemArray.GetValue(2).ToString();

                                    toplamBedel += allFunction.convertStringToDecimal(tutar);

                                    // Any other type value is treated as an odeme_tipleri id. Its
                                    // kasa_tipi of 1 turns it into cash and 2 into card. Rows of
                                    // any other kind still count toward toplamBedel but add no
                                    // payment.
                                    if (satirOdemeTipi != "Nakit" && satirOdemeTipi != "Pos")
                                    {

                                        SqlDataAdapter ekomut = new SqlDataAdapter("SELECT kasa_tipi FROM odeme_tipleri WHERE odeme_tipi_id=@odeme_id AND durum = '1'", con);
                                        ekomut.SelectCommand.Parameters.AddWithValue("@odeme_id", satirOdemeTipi);
                                        DataSet eksatir = new DataSet();
                                        ekomut.Fill(eksatir, "urun");
                                        DataRow eksatir1 = eksatir.Tables["urun"].Rows[0];
                                        string kasaTipi = eksatir1.ItemArray.GetValue(0).ToString().Trim();
                                        if (kasaTipi.Equals("1"))
                                            satirOdemeTipi = "Nakit";
                                        else if (kasaTipi.Equals("2"))
                                            satirOdemeTipi = "Pos";
                                    }
                                    Console.WriteLine(satirOdemeTipi + " " + tutar);
                                    if (satirOdemeTipi.Equals("Nakit"))
                                    {
                                        sonPaidTotal += allFunction.convertStringToDecimal(tutar);
                                        paymentList.Add(new PaymentInfo { Type = PaymentType.CASH, Index = 0, PaidTotal = allFunction.convertStringToDecimal(tutar) });
                                    }
                                    else if (satirOdemeTipi.Equals("Pos"))
                                    {
                                        posList.Add(allFunction.convertStringToDecimal(tutar));
                                    }
                                    
                                }
                            }

                            Console.WriteLine(huginTot.ToString() + " " + toplamBedel.ToString());
                            // The listed payments must equal the net total exactly, or nothing is
                            // printed. For example, a total of 185 against payments of 100 and 80,
                            // which make 180, shows the message and returns.
                            if (huginTot != toplamBedel)
                            {
                                MessageBox.Show("Fiş tutarı ile ödenen toplam tutar uyuşmuyor.");
                                if (!allFunction.checkConnectionStatus(con)) con.Close();
                                return;
                            }
                        }
                        else
                        {
                            // For any other payment type, odemeTipi itself is looked up as an
                            // odeme_tipleri id. kasa_tipi 1 pays the full total in cash and 2
                            // queues it for card. Any other value adds no payment, so the receipt
                            // is not closed at the end.
                            SqlDataAdapter ekomut = new SqlDataAdapter("SELECT kasa_tipi FROM odeme_tipleri WHERE odeme_tipi_id=@odeme_id AND durum = '1'", con);
                            ekomut.SelectCommand.Parameters.AddWithValue("@odeme_id", odemeTipi);
                            DataSet eksatir = new DataSet();
                            ekomut.Fill(eksatir, "urun");
                            DataRow eksatir1 = eksatir.Tables["urun"].Rows[0];
                            string kasaTipi = eksatir1.ItemArray.GetValue(0).ToString().Trim();
                            if (kasaTipi.Equals("1"))
                            {
                                sonPaidTotal += huginTot;
                                paymentList.Add(new PaymentInfo { Type = PaymentType.CASH, Index = 0, PaidTotal = allFunction.convertStringToDecimalLast2(huginTot.ToString()) });
                            }
                            else if (kasaTipi.Equals("2"))
                                posList.Add(allFunction.convertStringToDecimal(huginTot.ToString()));
                        }

                        // EndOfReceiptInfo puts the sale code on the receipt as a barcode. Cash
                        // payments travel in Payments, while card amounts are handled after
                        // printing.
                        JSONDocument document = new JSONDocument
                        {
                            FiscalItems = jsonURUNList,
                            Adjustments = adjList,
                            Payments = paymentList,
                            EndOfReceiptInfo = new EndOfReceipt
                            {
                                CloseReceiptFlag = true,
                                BarcodeFlag = true,
                                Barcode = satisKodu
                            }
                        };

                        // Serialized with the settings returned by allFunction.ignoreNullJSON.
                        string outputjson = JsonConvert.SerializeObject(document, this.ignoreNullJSON);

                        // The document must be printed before any card authorisation, because the
                        // card loop below runs against the receipt this call opens.
                        printer.PrintJSONDocumentDeptOnly(outputjson);
                        foreach (decimal po in posList)
                        {
                            // The reply is split on '|', and its first field must be "0" for
                            // success. The amount is added to sonPaidTotal before that check.
                            string[] sel = printer.GetEFTAuthorisation(po, 1, "").Split('|');
                            sonPaidTotal += po;
                            string EFTResponseErrCode = sel[0];
                            if (EFTResponseErrCode != "0")
                            {
                                // A failed authorisation opens the register detail dialog and
                                // returns without calling CloseReceipt.
                                MessageBox.Show("Ödeme alınamadı. ÖKC sayfasına yönlendirileceksiniz.");
                                HuginDetay detay = new HuginDetay(huginIP, huginSerial);
                                detay.ShowDialog();
                                if (!allFunction.checkConnectionStatus(con)) con.Close();
                                return;
                            }
                        }

                        // Closes only when cash plus authorised card amounts equal the net total.
                        // For example, 185 in cash on a 185 total closes the receipt. A paid total
                        // that falls short leaves the receipt open.
                        if (huginTot == sonPaidTotal)
                            printer.CloseReceipt(true);

                        posList = new List<decimal>();
                    }
                    if (!allFunction.checkConnectionStatus(con)) con.Close();
                }
            }
            catch (Exception exk)
            {
                MessageBox.Show(exk.Message, "ÖKC'ye Gönderme Hatası");
                allFunction.hatayiLogla(exk, "ÖKC'ye Gönderme Hatası");
                if (con != null) con.Close();
            }
        }

        /// <summary>
        /// Wraps the public conn field. connectToOKC sets it, and MatchExDevice and disconnectToOKC
        /// read it.
        /// </summary>
        public IConnection Connection
        {
            get
            {
                return conn;
            }

            set
            {
                this.conn = value;
            }
        }

        




        /// <summary>
        /// Called from the constructor, so an exception thrown here stops GetInstance from storing
        /// an instance. The order matters: open TCP, pair, mark connected, then query sales info.
        /// </summary>
        public void connectToOKC()
        {
            // The register is reached on TCP port 4444, the same port that MatchExDevice reports
            // in DeviceInfo.
            Connection = new TCPConnection(huginIP, 4444);
            Connection.Open();
            MatchExDevice();
            // Only a matched register is used. Otherwise the constructor fails, _instance stays
            // null and the next GetInstance tries again.
            if (!isMatchedBefore)
                throw new Exception("ÖKC ile bağlantı kurulamadı.");
            connectionStatus = true;
            // The reply to GetSalesInfo is split on '|'. When its second field is "2" or "4", the
            // register detail dialog opens before the constructor returns.
            string[] resp = printer.GetSalesInfo().Split('|');
            string hasarVeri = resp[1];
            if (hasarVeri == "2" || hasarVeri == "4")
            {
                HuginDetay huginPopup = new HuginDetay(huginIP,huginSerial);
                huginPopup.ShowDialog();
            }
        }

        /// <summary>
        /// Contains no await, so it runs to completion synchronously. Resetting the static flags
        /// and clearing _instance makes the next GetInstance open and pair from scratch.
        /// </summary>
        public async Task disconnectToOKC()
        {
            isMatchedBefore = false;
            connectionStatus = false;
            Connection.Close();
            _instance = null;
        }

        /// <summary>
        /// Builds the description of this computer that is sent when pairing. It creates and
        /// connects the printer only on the first pairing. Later calls only reattach the connection
        /// object. If conn is not open, nothing happens and printer stays as it was.
        /// </summary>
        private void MatchExDevice()
        {
            DeviceInfo device = new DeviceInfo();
            device.IP = IPAddress.Parse(GetIPAddress());
            device.IPProtocol = IPProtocol.TCP;
            device.Brand = "HUGIN";
            // A non-empty Brand entry in appSettings replaces the default "HUGIN".
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["Brand"]))
            {
                device.Brand = ConfigurationManager.AppSettings["Brand"];
            }
            device.Model = "HUGIN COMPACT";
            device.Port = 4444;
            // The register number is left-padded with zeros to 8 characters, so "1234" becomes
            // "00001234".
            device.TerminalNo = huginSerial.PadLeft(8, '0');
            // The version sent is the last write date of the running assembly file.
            device.Version = new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime.ToShortDateString();
            try
            {
                // Uses the first 8 hex characters of the MD5 of the motherboard serial. If
                // anything throws here, for example a null serial reaching ASCII.GetBytes, the
                // fixed value below is used instead.
                device.SerialNum = CreateMD5(GetMBId()).Substring(0, 8);
            }
            catch
            {
                device.SerialNum = "ABCD1234";
            }
            if (conn.IsOpen)
            { 
                if (!isMatchedBefore)
                {
                    try
                    {
                        this.printer = new Hugin.POS.CompactPrinter.FP300.CompactPrinter();
                        this.printer.FiscalRegisterNo = huginSerial;
                        try
                        {
                            // Setting the log level is best effort. Its failure is ignored so that
                            // pairing can go on.
                            this.printer.LogerLevel = 4;
                        }
                        catch { }
                        // A false result is reported like any other failure below, and the register
                        // is not taken as matched.
                        if (!this.printer.Connect(this.conn.ToObject(), device))
                        {
                            Console.WriteLine("Hata");
                            throw new Exception("ÖKC bağlantıyı kabul etmedi.");
                        }
                        // Aligns the connection's buffer size with the size the printer reports
                        // after Connect.
                        if (!(this.printer.PrinterBufferSize == this.conn.BufferSize))
                        {
                            this.conn.BufferSize = this.printer.PrinterBufferSize;
                        }
                        printer.SetCommObject(conn.ToObject());
                        printer.SetCommObject(conn.ToObject());
                        // Set only after Connect and the buffer setup have all succeeded.
                        isMatchedBefore = true;
                    }
                    catch (Exception ex)
                    {
                        // The error is shown and not rethrown. isMatchedBefore therefore stays
                        // false, and connectToOKC then throws its own exception.
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    printer.SetCommObject(conn.ToObject());
                }
            }
        }

        /// <summary>
        /// Returns the last IPv4 address of this host, or "?" when it has none.
        /// </summary>
        private string GetIPAddress()
        {
            IPHostEntry host;
            string localIP = "?";
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }

        /// <summary>
        /// An MD5 hash is 16 bytes, so the result is always 32 uppercase hex characters. ASCII
        /// encoding replaces non-ASCII characters with '?' before hashing.
        /// </summary>
        public static string CreateMD5(string input)
        {
            // Use input string to calculate MD5 hash
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hashBytes = md5.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Queries WMI Win32_BaseBoard and keeps the SerialNumber of the last board returned. It
        /// returns an empty string when there is no board, or null if that property is null.
        /// </summary>
        private string GetMBId()
        {
            ManagementObjectSearcher searcher;
            searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
            ManagementObjectCollection queryCollection = searcher.Get();
            string MotherBoardID = "";
            foreach (ManagementObject mo in queryCollection)
            {
                MotherBoardID = (string)mo["SerialNumber"];
            }
            return MotherBoardID;
        }

        public void Log(string log)
        {
        }

        public void Log()
        {
        }
    }
}
