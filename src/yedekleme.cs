using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Manüel Yedekleme: yerel veritabanının tam yedeğini programın klasöründeki Yedekler/ altına
    /// alır (BACKUP DATABASE ... TO DISK).
    /// </summary>
    public class yedekleme : Form
    {
        public Button yedekleButton;
        public Label sonucLabel;
        /// <summary>Son başarılı yedeğin yolu; henüz yedek alınmadıysa veya son deneme başarısızsa null.</summary>
        public string sonYedekYolu;

        allClass allFunction = new allClass();

        public yedekleme()
        {
            Text = "Manüel Yedekleme";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 140);

            yedekleButton = new Button { Text = "Yedekle", Location = new Point(12, 12), Size = new Size(120, 36) };
            yedekleButton.Click += yedekleButton_Click;
            sonucLabel = new Label { Location = new Point(12, 60), Size = new Size(496, 70), Text = "Yedek almak için Yedekle düğmesine basınız." };

            Controls.Add(yedekleButton);
            Controls.Add(sonucLabel);
        }

        private void yedekleButton_Click(object sender, EventArgs e)
        {
            yedekleButton.Enabled = false;
            Cursor = Cursors.WaitCursor;
            yedekAl();
            Cursor = Cursors.Default;
            yedekleButton.Enabled = true;
        }

        /// <summary>
        /// Bağlantının veritabanını AppDomain.CurrentDomain.BaseDirectory + "Yedekler/" +
        /// veritabani_yyyyMMdd_HHmmss.bak dosyasına yedekler. Başarıda dosya yolunu döndürür ve
        /// etikete yazar; hata olursa loglar, hatayı etikete yazar ve null döndürür.
        /// </summary>
        public string yedekAl()
        {
            SqlConnection con = allFunction.connectToDB();
            try
            {
                string klasor = AppDomain.CurrentDomain.BaseDirectory + "Yedekler/";
                if (!Directory.Exists(klasor))
                    Directory.CreateDirectory(klasor);

                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                string veritabani = con.Database;
                if (string.IsNullOrEmpty(veritabani))
                    veritabani = new SqlConnectionStringBuilder(con.ConnectionString).InitialCatalog;
                string yol = Path.GetFullPath(klasor + veritabani + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak");

                // Veritabanı adı parametre olamaz, bu yüzden köşeli parantezle (içindeki ] ikilenerek)
                // yazılır; dosya yolu parametre olarak verilir.
                SqlCommand cmd = new SqlCommand("BACKUP DATABASE [" + veritabani.Replace("]", "]]") + "] TO DISK = @yol", con);
                cmd.Parameters.AddWithValue("@yol", yol);
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQuery();

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                sonYedekYolu = yol;
                sonucLabel.Text = "Yedek alındı : " + yol;
                return yol;
            }
            catch (Exception ex)
            {
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Manüel yedek alınamadı.");
                sonYedekYolu = null;
                sonucLabel.Text = "Yedek alınamadı : " + ex.Message;
                return null;
            }
        }
    }
}
