/*
 * Lists every product with its computed stock in a read-only grid. The constructor builds the
 * controls and calls stoklariYukle, which reads all products and asks getStockMount for each one
 * on the same open connection. It then closes the connection, reports the count and binds the
 * table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Stok Sayımları: ürünler (urun_barkodu, urun_adi) ve allClass.getStockMount ile hesaplanan
    /// stok miktarları.
    /// </summary>
    public class stok_sayimlari : Form
    {
        public string firma_id;
        public string personel_id;

        public DataGridView dataGridView1;
        public Label durumLabel;
        /// <summary>Ekranda gösterilen veri: urun_barkodu, urun_adi, stok.</summary>
        public DataTable stokTablosu = new DataTable();

        allClass allFunction = new allClass();

        public stok_sayimlari(string firma_id, string personel_id)
        {
            this.firma_id = firma_id;
            this.personel_id = personel_id;

            Text = "Stok Sayımları";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(640, 460);

            dataGridView1 = allFunction.saltOkunurTablo();
            durumLabel = new Label { Dock = DockStyle.Bottom, Height = 28, TextAlign = ContentAlignment.MiddleLeft };

            Controls.Add(dataGridView1);
            Controls.Add(durumLabel);

            stoklariYukle();
        }

        /// <summary>
        /// Ürünleri okur ve her birinin stokunu aynı açık bağlantı üzerinden getStockMount ile
        /// hesaplar.
        /// </summary>
        public void stoklariYukle()
        {
            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                SqlDataAdapter da = new SqlDataAdapter("SELECT urun_barkodu,urun_adi FROM urunler ORDER BY urun_adi ASC", con);
                DataSet ds = new DataSet();
                da.Fill(ds, "urunler");
                // A fresh table comes from each call, so adding the stok column again on a repeat
                // load does not clash with an existing column.
                stokTablosu = ds.Tables["urunler"];
                stokTablosu.Columns.Add("stok", typeof(float));

                // There is one getStockMount call per product, all on con, so the close check must
                // stay after this loop.
                foreach (DataRow dr in stokTablosu.Rows)
                    dr["stok"] = allFunction.getStockMount(dr["urun_barkodu"].ToString(), con);

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                durumLabel.Text = stokTablosu.Rows.Count + " ürünün stok bilgisi listelendi.";
            }
            catch (Exception ex)
            {
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Stok bilgileri alınamadı.");
                durumLabel.Text = "Stok bilgileri alınamadı : " + ex.Message;
            }

            // Binding after the catch shows partial work: if the loop fails at the fourth product,
            // the first three show stock and the rest are empty.
            dataGridView1.DataSource = stokTablosu;
        }
    }
}
