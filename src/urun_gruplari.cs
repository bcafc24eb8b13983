/*
 * Lists all product groups from kategoriler, sorted by name, in a read-only grid. The constructor
 * builds the controls and calls gruplariYukle once. That method reads the table on one connection,
 * reports the row count and binds the result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Ürün Grupları: kategoriler tablosundaki gruplar (kate_id_uni, kategori_adi,
    /// ust_kategori_id, durum).
    /// </summary>
    public class urun_gruplari : Form
    {
        public DataGridView dataGridView1;
        public Label durumLabel;
        /// <summary>Ekranda gösterilen veri: kate_id_uni, kategori_adi, ust_kategori_id, durum.</summary>
        public DataTable grupTablosu = new DataTable();

        allClass allFunction = new allClass();

        public urun_gruplari()
        {
            Text = "Ürün Grupları";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(600, 420);

            dataGridView1 = allFunction.saltOkunurTablo();
            durumLabel = new Label { Dock = DockStyle.Bottom, Height = 28, TextAlign = ContentAlignment.MiddleLeft };

            Controls.Add(dataGridView1);
            Controls.Add(durumLabel);

            gruplariYukle();
        }

        public void gruplariYukle()
        {
            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                SqlDataAdapter da = new SqlDataAdapter("SELECT kate_id_uni,kategori_adi,ust_kategori_id,durum FROM kategoriler ORDER BY kategori_adi ASC", con);
                DataSet ds = new DataSet();
                da.Fill(ds, "kategoriler");
                // Each call replaces the field with a new table, so reloading never duplicates
                // rows.
                grupTablosu = ds.Tables["kategoriler"];

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                durumLabel.Text = grupTablosu.Rows.Count + " ürün grubu listelendi.";
            }
            catch (Exception ex)
            {
                // Uses the same close check as the success path, so a failed read reaches the
                // close step too.
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Ürün grupları alınamadı.");
                durumLabel.Text = "Ürün grupları alınamadı : " + ex.Message;
            }

            // This runs after a failure as well; the grid then shows the table held before the
            // call, which is empty on the first load.
            dataGridView1.DataSource = grupTablosu;
        }
    }
}
