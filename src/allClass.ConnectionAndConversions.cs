using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace WindowsFormsApplication2
{
    partial class allClass
    {
        /// <summary>
        /// Adresler App.config'te verilmişse onlar kullanılır, verilmemişse alanların kendi değerleri
        /// kalır.
        /// </summary>
        public allClass()
        {
            siteLink = ConfigurationManager.AppSettings["siteLink"] ?? siteLink;
            siteDownloadDataLink = ConfigurationManager.AppSettings["siteDownloadDataLink"] ?? siteDownloadDataLink;
            mainSiteLink = ConfigurationManager.AppSettings["mainSiteLink"] ?? mainSiteLink;
        }

        public SqlConnection connectToDB()
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings["baglanti"].ConnectionString);
        }

        /// <summary>
        /// Gönderilen dosyadaki her anahtar için o anahtarla bekleyen (guncelleme=0) bir satırı
        /// "yüklendi" olarak işaretler. Dosya gönderilirken eklenen ya da yeniden bekleyen hale
        /// gelen satırlar gönderilmediği için bekler kalır ve sonraki çalışmada gönderilir.
        /// </summary>
        public void gonderilenleriIsaretle(SqlConnection con, string tablo, string anahtarSutunu, string[] anahtarlar)
        {
            SqlCommand komut = new SqlCommand("UPDATE TOP (1) " + tablo + " SET guncelleme='1' WHERE guncelleme=0 AND " + anahtarSutunu + "=@anahtar", con);
            komut.Parameters.Add("@anahtar", System.Data.SqlDbType.NVarChar);
            foreach (string anahtar in anahtarlar)
            {
                komut.Parameters["@anahtar"].Value = anahtar;
                komut.ExecuteNonQuery();
            }
        }

        public string getNowDate()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        public string getNowTime()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// Nokta da virgül de ondalık ayırıcı sayılır; sayı olmayan metin 0 verir.
        /// </summary>
        public float convertStringToFloat(string deger)
        {
            return (float)convertStringToDecimal(deger);
        }

        public decimal convertStringToDecimal(string deger)
        {
            decimal sonuc;
            if (deger != null && decimal.TryParse(deger.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out sonuc))
                return sonuc;
            return 0;
        }

        public decimal convertStringToDecimalLast2(string deger)
        {
            return Math.Round(convertStringToDecimal(deger), 2);
        }

        public int convertStringToInteger(string deger)
        {
            return (int)convertStringToDecimal(deger);
        }

        /// <summary>
        /// DataRow'un verdiği tarih metnini servisin beklediği yyyy-MM-dd biçimine çevirir.
        /// </summary>
        public string convertDateToService(string tarih)
        {
            DateTime sonuc;
            if (DateTime.TryParse(tarih, out sonuc))
                return sonuc.ToString("yyyy-MM-dd");
            return tarih;
        }

        /// <summary>
        /// DataRow'un verdiği saat metnini (TimeSpan ya da DateTime) HH:mm:ss biçimine çevirir.
        /// </summary>
        public string convertTimeToService(string saat)
        {
            TimeSpan sure;
            DateTime sonuc;
            if (TimeSpan.TryParse(saat, out sure))
                return sure.ToString(@"hh\:mm\:ss");
            if (DateTime.TryParse(saat, out sonuc))
                return sonuc.ToString("HH:mm:ss");
            return saat;
        }

        public string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            StringBuilder sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    sb.Append(chars[random.Next(chars.Length)]);
            }
            return sb.ToString();
        }

        public JsonSerializerSettings ignoreNullJSON()
        {
            return new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        }

        /// <summary>
        /// İşlemci, anakart ve disk bilgisini WMI ile okur ve serialKey'i bunlardan üretir. WMI
        /// yoksa (Mono gibi) her biri HuginPrinter.MatchExDevice'daki gibi sabit bir değere düşer.
        /// </summary>
        public async Task generateSerial()
        {
            GetProcessorId = wmiOku("SELECT ProcessorId FROM Win32_Processor", "ProcessorId");
            GetBoardProductId = wmiOku("SELECT Product FROM Win32_BaseBoard", "Product");
            GetHDDSerialNo = wmiOku("SELECT SerialNumber FROM Win32_DiskDrive", "SerialNumber");
            serialKey = HuginPrinter.CreateMD5(GetProcessorId + GetBoardProductId + GetHDDSerialNo).Substring(0, 16);
        }

        private static string wmiOku(string sorgu, string alan)
        {
            try
            {
                string deger = "";
                foreach (ManagementObject mo in new ManagementObjectSearcher(sorgu).Get())
                    deger = Convert.ToString(mo[alan]);
                return deger;
            }
            catch
            {
                return "ABCD1234";
            }
        }

        /// <summary>
        /// Ekranların salt okunur, pencereyi dolduran, satır seçimli tablosu.
        /// </summary>
        public DataGridView saltOkunurTablo()
        {
            return new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
        }
    }
}
