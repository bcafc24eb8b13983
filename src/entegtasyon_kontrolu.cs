/*
 * Counts, for each table in a fixed list, the rows that its upload condition still selects, and
 * shows the counts in a read-only grid with a total and a line saying whether new data was found
 * in this run. The constructor builds the labels and the grid, then calls bekleyenleriYukle. That
 * method opens one connection, runs one COUNT(*) query per table, adds one row per table to
 * bekleyenTablosu and binds it to the grid. A table that cannot be read is logged and stored as
 * DBNull, so the loop goes on to the next table. bekleyenSayisi reads counts back from that same
 * DataTable and gives -1 for tables that are unknown or unreadable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Veri Entegrasyon Kontrolü: yükleme adımlarının okuduğu her tablo için sunucuya gönderilmeyi
    /// bekleyen satır sayısı, ve bu çalışmada yeni veri bulunup bulunmadığı (guncelVeriVarmi).
    /// </summary>
    public class entegtasyon_kontrolu : Form
    {
        public string firma_id;
        public string personel_id;
        /// <summary>
        /// Only chooses the text of guncelVeriLabel; it has no effect on the counts.
        /// </summary>
        public bool guncelVeriVarmi;

        public DataGridView dataGridView1;
        public Label guncelVeriLabel;
        public Label toplamLabel;
        /// <summary>Ekranda gösterilen veri: tablo_adi (string), bekleyen_kayit (int; okunamazsa DBNull).</summary>
        public DataTable bekleyenTablosu = new DataTable();

        allClass allFunction = new allClass();

        /// <summary>
        /// Tablo adı ve yükleme adımının bekleyen satırları seçtiği koşul (upload… metotlarındaki
        /// WHERE ile aynı). Koşulu boş olanlar kuyruk tablolarıdır: gönderilince silinirler, yani
        /// içlerindeki her satır bekliyordur.
        /// </summary>
        public static readonly string[][] kontrolEdilenTablolar = new string[][]
        {
            new[] { "urunler", "guncelleme=0" },
            new[] { "uye", "firma_id=@firma_id AND guncelleme='0'" },
            new[] { "uye_bilgileri", "firma_id=@firma_id AND guncelleme='0'" },
            new[] { "reyon_adlari", "guncelleme='0'" },
            new[] { "personeller", "guncelleme=0" },
            new[] { "personel_yetkileri", "guncelleme=0" },
            new[] { "personel_kisisel_bilgiler", "guncelleme=0" },
            new[] { "odemeler", "guncelleme=0" },
            new[] { "musteriler_alacak_odeme", "guncelleme=0" },
            new[] { "giderler", "guncelleme=0" },
            new[] { "gelirler", "guncelleme=0" },
            new[] { "firmalar_borc_odeme", "guncelleme=0" },
            new[] { "firmalar", "guncelleme=0" },
            new[] { "alis_faturalari_bilgiler", "guncelleme=0" },
            new[] { "alis_faturalari_urunler", "guncelleme=0" },
            new[] { "alis_faturalari_iade", "guncelleme=0" },
            new[] { "musteriler", "guncelleme=0" },
            new[] { "gunluk_kur_uye", "guncelleme='0'" },
            new[] { "odeme_tipleri", "guncelleme='0'" },
            new[] { "kategoriler", "guncelleme=0" },
            new[] { "satislar_bilgi", "guncelleme=0" },
            new[] { "satislar", "guncelleme=0" },
            new[] { "satislar_bilgi_diger", "guncelleme='0'" },
            new[] { "personel_oturumlar", "" },
            new[] { "iade_talepleri", "" },
            new[] { "silme_islemleri", "" },
            new[] { "okutulan_urunler", "" },
            new[] { "hareket", "" },
        };

        public entegtasyon_kontrolu(string firma_id, string personel_id, bool guncelVeriVarmi)
        {
            this.firma_id = firma_id;
            this.personel_id = personel_id;
            this.guncelVeriVarmi = guncelVeriVarmi;

            Text = "Veri Entegrasyon Kontrolü";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 560);

            // The columns must exist before bekleyenleriYukle runs, because rows are added by
            // position as (name, count), and a count may be DBNull.
            bekleyenTablosu.Columns.Add("tablo_adi", typeof(string));
            bekleyenTablosu.Columns.Add("bekleyen_kayit", typeof(int));

            guncelVeriLabel = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft };
            guncelVeriLabel.Text = guncelVeriVarmi
                ? "Bu çalışmada sunucuya aktarılacak yeni veri bulundu."
                : "Bu çalışmada sunucuya aktarılacak yeni veri bulunmadı.";
            dataGridView1 = allFunction.saltOkunurTablo();
            toplamLabel = new Label { Dock = DockStyle.Bottom, Height = 28, TextAlign = ContentAlignment.MiddleLeft };

            Controls.Add(dataGridView1);
            Controls.Add(guncelVeriLabel);
            Controls.Add(toplamLabel);

            // The counts are read once here; call bekleyenleriYukle again to refresh them.
            bekleyenleriYukle();
        }

        /// <summary>
        /// Her tablo için bekleyen satırları sayar. Okunamayan bir tablo (ör. veritabanında yoksa)
        /// loglanır ve sayısı boş kalır; diğer tablolar sayılmaya devam eder.
        /// </summary>
        public void bekleyenleriYukle()
        {
            // Clearing the rows keeps a repeated call from appending a second set; the columns
            // stay.
            bekleyenTablosu.Rows.Clear();
            // toplam sums only the tables that were read, and hataliTablo counts the tables that
            // failed; both appear in the footer.
            int toplam = 0;
            int hataliTablo = 0;

            SqlConnection con = allFunction.connectToDB();
            try
            {
                if (allFunction.checkConnectionStatus(con))
                    con.Open();

                // Grid rows follow the order of kontrolEdilenTablolar.
                foreach (string[] tablo in kontrolEdilenTablolar)
                {
                    // Tablo adları ve koşullar yukarıdaki sabit listeden gelir; firma numarası
                    // parametre olarak verilir.
                    string sql = "SELECT COUNT(*) AS bekleyen FROM " + tablo[0] + (tablo[1].Length > 0 ? " WHERE " + tablo[1] : "");
                    // Example: for uye the query is "SELECT COUNT(*) AS bekleyen FROM uye WHERE
                    // firma_id=@firma_id AND guncelleme='0'"; for hareket the condition is empty,
                    // so every row in the table is counted.
                    try
                    {
                        SqlDataAdapter da = new SqlDataAdapter(sql, con);
                        // Without this parameter, the two queries that name @firma_id would fail
                        // in SQL Server with an undeclared-variable error.
                        if (tablo[1].Contains("@firma_id"))
                            da.SelectCommand.Parameters.AddWithValue("@firma_id", firma_id);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "sayi");
                        // COUNT(*) gives one row with one column; its value is turned into text
                        // and then read back through convertStringToInteger.
                        int sayi = allFunction.convertStringToInteger(ds.Tables["sayi"].Rows[0][0].ToString());
                        bekleyenTablosu.Rows.Add(tablo[0], sayi);
                        toplam += sayi;
                    }
                    catch (Exception ex)
                    {
                        // A failure affects only this table, and the DBNull row keeps one grid row
                        // per listed table; bekleyenSayisi turns that DBNull into -1.
                        allFunction.hatayiLogla(ex, "Bekleyen kayıt sayısı okunamadı: " + tablo[0]);
                        bekleyenTablosu.Rows.Add(tablo[0], DBNull.Value);
                        hataliTablo++;
                    }
                }

                if (!allFunction.checkConnectionStatus(con))
                    con.Close();

                // Example: counts 3 and 5 with one unreadable table give "Gönderilmeyi bekleyen
                // toplam kayıt : 8   (okunamayan tablo sayısı : 1)".
                toplamLabel.Text = "Gönderilmeyi bekleyen toplam kayıt : " + toplam
                    + (hataliTablo > 0 ? "   (okunamayan tablo sayısı : " + hataliTablo + ")" : "");
            }
            catch (Exception ex)
            {
                // Reached when opening or another step outside the per-table try fails; any rows
                // already added stay in bekleyenTablosu.
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                allFunction.hatayiLogla(ex, "Entegrasyon kontrolü yapılamadı.");
                toplamLabel.Text = "Entegrasyon kontrolü yapılamadı : " + ex.Message;
            }

            // The binding runs on both the success path and the failure path, so the grid shows
            // whatever rows were added.
            dataGridView1.DataSource = bekleyenTablosu;
        }

        /// <summary>Bir tablonun bekleyen kayıt sayısı; tablo listede yoksa veya okunamadıysa -1.</summary>
        public int bekleyenSayisi(string tabloAdi)
        {
            // Linear search with an exact, case-sensitive name comparison; the first matching row
            // wins.
            foreach (DataRow dr in bekleyenTablosu.Rows)
                if (dr["tablo_adi"].ToString() == tabloAdi)
                    return dr["bekleyen_kayit"] == DBNull.Value ? -1 : (int)dr["bekleyen_kayit"];
            // Also returned when loading stopped before this table was reached.
            return -1;
        }
    }
}
