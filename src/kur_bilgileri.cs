/*
 * Shows exchange rates in two read-only grids: the newest gunluk_kur row on top and every
 * gunluk_kur_uye row below, newest first. The constructor lays out the docked controls and calls
 * kurlariYukle. That method fills both tables into one DataSet over one connection, replaces the
 * two DataTable fields with the results and binds them to the grids. Both queries select the same
 * fixed column list, kurSutunlari.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Kur Bilgileri: sunucudan indirilen en yeni günlük kur satırı (gunluk_kur) ve üyenin kendi
    /// girdiği kurlar (gunluk_kur_uye). Para birimi kodları sütun adlarıdır, getPriceAsCurreny
    /// de kurları bu sütunlardan okur.
    /// </summary>
    public class kur_bilgileri : Form
    {
        public string firma_id;
        public string personel_id;

        /// <summary>En yeni gunluk_kur satırı (TOP 1, id'ye göre azalan).</summary>
        public DataGridView gunlukKurGrid;
        /// <summary>gunluk_kur_uye satırları, en yenisi üstte.</summary>
        public DataGridView uyeKurGrid;
        public Label durumLabel;
        public DataTable gunlukKurTablosu = new DataTable();
        public DataTable uyeKurTablosu = new DataTable();

        allClass allFunction = new allClass();

        /// <summary>
        /// Shared by both queries, so a column added here must exist in both tables; otherwise Fill
        /// throws and the catch in kurlariYukle runs.
        /// </summary>
        const string kurSutunlari = "id,kur_tarih,TRY,USD,EUR,GBP,CHF,JPY,AZN,RUB,SAR,GEL,IQD,IRR,tarih,saat";

        public kur_bilgileri(string firma_id, string personel_id)
        {
            this.firma_id = firma_id;
            this.personel_id = personel_id;

            Text = "Kur Bilgileri";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(900, 420);

            Label gunlukBaslik = new Label { Dock = DockStyle.Top, Height = 24, Text = "Günlük kur (sunucu)", TextAlign = ContentAlignment.MiddleLeft };
            gunlukKurGrid = yeniGrid();
            gunlukKurGrid.Dock = DockStyle.Top;
            gunlukKurGrid.Height = 80;
            Label uyeBaslik = new Label { Dock = DockStyle.Top, Height = 24, Text = "Kendi girdiğiniz kurlar", TextAlign = ContentAlignment.MiddleLeft };
            uyeKurGrid = yeniGrid();
            uyeKurGrid.Dock = DockStyle.Fill;
            durumLabel = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

            // Dock sırası: önce eklenen en son yerleşir, bu yüzden Fill olan grid ilk eklenir.
            Controls.Add(uyeKurGrid);
            Controls.Add(uyeBaslik);
            Controls.Add(gunlukKurGrid);
            Controls.Add(gunlukBaslik);
            Controls.Add(durumLabel);

            kurlariYukle();
        }

        /// <summary>
        /// Both grids use these settings: read-only, no add or delete rows, columns sized to their
        /// cells and full-row selection.
        /// </summary>
        private static DataGridView yeniGrid()
        {
            return new DataGridView
            {
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
        }

        public void kurlariYukle()
        {
            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                // The row with the highest id is taken as the newest daily rate.
                SqlDataAdapter da = new SqlDataAdapter("SELECT TOP 1 " + kurSutunlari + " FROM gunluk_kur ORDER BY id DESC", con);
                DataSet ds = new DataSet();
                da.Fill(ds, "gunluk_kur");

                // No TOP here, so every member rate row is loaded.
                da = new SqlDataAdapter("SELECT " + kurSutunlari + " FROM gunluk_kur_uye ORDER BY id DESC", con);
                da.Fill(ds, "gunluk_kur_uye");

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                // The fields are replaced by the DataSet's tables. If loading fails, the previous
                // tables stay; the first time, these are empty tables with no columns.
                gunlukKurTablosu = ds.Tables["gunluk_kur"];
                uyeKurTablosu = ds.Tables["gunluk_kur_uye"];

                // Example: one daily row and three member rows give "Son günlük kur tarihi :
                // <kur_tarih>   Kendi kur kaydı sayısı : 3".
                durumLabel.Text = (gunlukKurTablosu.Rows.Count > 0 ? "Son günlük kur tarihi : " + gunlukKurTablosu.Rows[0]["kur_tarih"] : "Günlük kur bilgisi bulunamadı.")
                    + "   Kendi kur kaydı sayısı : " + uyeKurTablosu.Rows.Count;
            }
            catch (Exception ex)
            {
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Kur bilgileri alınamadı.");
                durumLabel.Text = "Kur bilgileri alınamadı : " + ex.Message;
            }

            // The binding runs on both the success path and the failure path, so the grids show
            // the current field values.
            gunlukKurGrid.DataSource = gunlukKurTablosu;
            uyeKurGrid.DataSource = uyeKurTablosu;
        }
    }
}
