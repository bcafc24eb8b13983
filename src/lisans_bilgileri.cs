/*
 * Shows one firm's membership details as heading and value pairs in a read-only grid, with a link
 * that opens the licence page for that firm. The constructor builds the two-column table and the
 * controls, then calls bilgileriYukle. That method refills the table from two parameterised
 * queries on one connection and binds it to the grid. acikMi turns stored flags into on or off
 * text, and the link handler passes lisansAdresi to Process.Start, showing any failure in the
 * status label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Lisans Bilgileriniz: firmanın üyelik bilgileri (uye ve uye_bilgileri) ve lisans sayfasına
    /// giden bağlantı. Bağlantı, ana penceredeki pictureBox2 ile aynı adresi firma numarasıyla açar.
    /// </summary>
    public class lisans_bilgileri : Form
    {
        /// <summary>
        /// Set once by the constructor and used both as the query parameter for both tables and as
        /// the end of the licence address; changing it later does not reload the grid unless
        /// bilgileriYukle is called again.
        /// </summary>
        public string firma_id;

        public DataGridView dataGridView1;
        public LinkLabel lisansLinkLabel;
        public Label durumLabel;
        /// <summary>Ekranda gösterilen bilgiler: bilgi (başlık) ve deger sütunları.</summary>
        public DataTable bilgiTablosu = new DataTable();

        allClass allFunction = new allClass();

        /// <summary>Lisans sayfasının adresi (pictureBox2_Click ile aynı adres ve firma numarası).</summary>
        public string lisansAdresi
        {
            // Built on every read, so it always follows the current firma_id.
            get { return "https://pos-vendor.example/redirectLicence?fid=" + firma_id; }
        }

        public lisans_bilgileri(string firma_id)
        {
            this.firma_id = firma_id;

            Text = "Lisans Bilgileriniz";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 360);

            // The columns have to exist before bilgileriYukle adds rows, which is why they are
            // created here, ahead of the call at the end of the constructor.
            bilgiTablosu.Columns.Add("bilgi", typeof(string));
            bilgiTablosu.Columns.Add("deger", typeof(string));

            dataGridView1 = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                RowHeadersVisible = false
            };
            lisansLinkLabel = new LinkLabel { Dock = DockStyle.Bottom, Height = 28, Text = "Lisans sayfasına git", TextAlign = ContentAlignment.MiddleCenter };
            lisansLinkLabel.LinkClicked += lisansLinkLabel_LinkClicked;
            durumLabel = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

            // The Fill grid is added first so it only takes the space left over by the two
            // bottom-docked labels; the link label, added last, sits at the very bottom with the
            // status label just above it.
            Controls.Add(dataGridView1);
            Controls.Add(durumLabel);
            Controls.Add(lisansLinkLabel);

            bilgileriYukle();
        }

        /// <summary>
        /// uye ve uye_bilgileri tablolarından bu firmanın satırlarını okuyup bilgi/değer satırlarına
        /// çevirir.
        /// </summary>
        public void bilgileriYukle()
        {
            // Clearing first lets the method run again without duplicating rows; Firma No is added
            // before any query, so it is shown even when the database cannot be reached.
            bilgiTablosu.Rows.Clear();
            bilgiTablosu.Rows.Add("Firma No", firma_id);

            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                SqlDataAdapter da = new SqlDataAdapter("SELECT ad,soyad,firma FROM uye WHERE firma_id=@firma_id", con);
                da.SelectCommand.Parameters.AddWithValue("@firma_id", firma_id);
                DataSet ds = new DataSet();
                da.Fill(ds, "uye");

                da = new SqlDataAdapter("SELECT tam_adi,adres,ilce,para_birimi,doviz_kur,stok_durum FROM uye_bilgileri WHERE firma_id=@firma_id", con);
                da.SelectCommand.Parameters.AddWithValue("@firma_id", firma_id);
                da.Fill(ds, "uye_bilgileri");

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                // Only the first matching row of each table is used; any further rows for the same
                // firm are ignored.
                if (ds.Tables["uye"].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables["uye"].Rows[0];
                    bilgiTablosu.Rows.Add("Ad", dr["ad"].ToString());
                    bilgiTablosu.Rows.Add("Soyad", dr["soyad"].ToString());
                    bilgiTablosu.Rows.Add("Firma", dr["firma"].ToString());
                }

                if (ds.Tables["uye_bilgileri"].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables["uye_bilgileri"].Rows[0];
                    bilgiTablosu.Rows.Add("Tam Adı", dr["tam_adi"].ToString());
                    bilgiTablosu.Rows.Add("Adres", dr["adres"].ToString());
                    bilgiTablosu.Rows.Add("İlçe", dr["ilce"].ToString());
                    bilgiTablosu.Rows.Add("Para Birimi", dr["para_birimi"].ToString());
                    // For example, a stored 1 or True shows "Açık", while 0 or an empty value
                    // shows "Kapalı".
                    bilgiTablosu.Rows.Add("Döviz Kuru Kullanımı", acikMi(dr["doviz_kur"]) ? "Açık" : "Kapalı");
                    bilgiTablosu.Rows.Add("Stok Takibi", acikMi(dr["stok_durum"]) ? "Açık" : "Kapalı");
                }

                // The not-found text appears only when both tables are empty; one row in either
                // table is enough for the loaded message.
                if (ds.Tables["uye"].Rows.Count == 0 && ds.Tables["uye_bilgileri"].Rows.Count == 0)
                    durumLabel.Text = "Bu firmaya ait üyelik bilgisi bulunamadı.";
                else
                    durumLabel.Text = "Üyelik bilgileri yüklendi.";
            }
            catch (Exception ex)
            {
                // Repeats the close check of the success path, so a query that fails midway does
                // not skip the close step.
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Lisans bilgileri alınamadı.");
                durumLabel.Text = "Lisans bilgileri alınamadı : " + ex.Message;
            }

            // Binding after the try/catch means the grid still shows the rows added before a
            // failure, at least Firma No.
            dataGridView1.DataSource = bilgiTablosu;
        }

        private static bool acikMi(object deger)
        {
            // A database null becomes an empty string here, so it counts as off rather than
            // throwing.
            string s = deger.ToString().Trim();
            // Worked cases: " 1 " trims to "1" and gives true, "TRUE" gives true through the
            // case-insensitive compare, and "0", "2" or "yes" give false.
            return s == "1" || s.Equals("True", StringComparison.OrdinalIgnoreCase);
        }

        private void lisansLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any exception from starting the address is caught, logged and written to the
                // status label instead of leaving the click handler.
                Process.Start(lisansAdresi);
            }
            catch (Exception ex)
            {
                allFunction.hatayiLogla(ex, "Lisans sayfası açılamadı.");
                durumLabel.Text = "Lisans sayfası açılamadı : " + ex.Message;
            }
        }
    }
}
