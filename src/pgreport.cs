/*
 * Shows, for each product group, how many units of active sales were sold and for what total, with
 * an overall line below the grid. The constructor builds the controls and calls raporuYukle once.
 * That method runs one grouped query, binds its result and sums the per-group totals into the
 * label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Grupsal Rapor: aktif satışların (satislar.durum='1') ürün gruplarına göre toplamları.
    /// Her grup için satılan adet ve tutar toplamı tabloda gösterilir.
    /// </summary>
    public class pgreport : Form
    {
        public string firma_id;
        public string personel_id;

        public DataGridView dataGridView1;
        public Label toplamLabel;
        /// <summary>Ekranda gösterilen veri: kategori_adi, toplam_adet, toplam_tutar.</summary>
        public DataTable raporTablosu = new DataTable();

        allClass allFunction = new allClass();

        public pgreport(string firma_id, string personel_id)
        {
            this.firma_id = firma_id;
            this.personel_id = personel_id;

            Text = "Grupsal Rapor";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(600, 420);

            dataGridView1 = allFunction.saltOkunurTablo();
            toplamLabel = new Label { Dock = DockStyle.Bottom, Height = 30, TextAlign = ContentAlignment.MiddleLeft };

            Controls.Add(dataGridView1);
            Controls.Add(toplamLabel);

            raporuYukle();
        }

        /// <summary>
        /// Satışları urunler üzerinden kategorilere bağlar ve grup başına adet ve tutarı toplar.
        /// </summary>
        public void raporuYukle()
        {
            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                // The inner joins drop any sale whose barcode has no product, or whose product has
                // no category. Grouping by kate_id_uni as well as the name keeps two categories
                // with the same name as separate rows.
                SqlDataAdapter da = new SqlDataAdapter("SELECT k.kategori_adi AS kategori_adi, SUM(s.adet) AS toplam_adet, SUM(s.toplam_tutar) AS toplam_tutar FROM satislar s INNER JOIN urunler u ON s.urun_barkodu = u.urun_barkodu INNER JOIN kategoriler k ON u.kategori_id = k.kate_id_uni WHERE s.durum = @durum GROUP BY k.kate_id_uni, k.kategori_adi ORDER BY k.kategori_adi ASC", con);
                da.SelectCommand.Parameters.AddWithValue("@durum", 1);
                DataSet ds = new DataSet();
                da.Fill(ds, "rapor");
                // The field is replaced by the new result table, so a second call does not mix old
                // and new rows.
                raporTablosu = ds.Tables["rapor"];

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                dataGridView1.DataSource = raporTablosu;

                // Worked example: groups with 3 and 5 units and totals of 10.5 and 20 give "Grup
                // sayısı : 2", "Toplam adet : 8" and a total of 30.5 passed to DoFormatLast2.
                double toplamAdet = 0;
                double toplamTutar = 0;
                foreach (DataRow dr in raporTablosu.Rows)
                {
                    toplamAdet += allFunction.convertStringToFloat(dr["toplam_adet"].ToString());
                    toplamTutar += allFunction.convertStringToFloat(dr["toplam_tutar"].ToString());
                }
                toplamLabel.Text = "Grup sayısı : " + raporTablosu.Rows.Count + "   Toplam adet : " + toplamAdet + "   Toplam tutar : " + allFunction.DoFormatLast2(toplamTutar);
            }
            catch (Exception ex)
            {
                // On failure the grid is not rebound, so it keeps its earlier data source, which
                // is none on the first load.
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Grupsal rapor alınamadı.");
                toplamLabel.Text = "Grupsal rapor alınamadı : " + ex.Message;
            }
        }
    }
}
