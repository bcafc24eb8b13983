/*
 * Uploads pending rows from four local SQL Server tables to a remote service in batches: a firm
 * list and three purchase-invoice tables (headers, product lines and refund lines). Each method
 * follows the same path. It selects at most dataCount rows whose guncelleme is 0, copies each
 * column into a parallel string array of one shared requestForList object, serializes it to JSON,
 * and hands it to allFunction.JsonToTextFileAsync along with a text path and a zip path under
 * downloadedData. The sent rows are flagged through gonderilenleriIsaretle by their key column
 * only when that call returns true. The methods share the form's connection con, the batch size
 * dataCount, the identity fields globalFirmaID and appKey, the guncelVeriVarmi flag and the
 * progress controls, and each one opens and closes con around its own work based on
 * allFunction.checkConnectionStatus.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data;
using System.Drawing;
using Newtonsoft.Json;
using System.Data.SqlClient;
using PdfSharp.Pdf;
using Hugin.POS.CompactPrinter.FP300;
using System.IO.Ports;
using System.Management;
using System.Net.Http;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using Spire.Pdf;
using System.IO.Compression;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Sends one batch of firm records from firmalar. The key used to order and flag the rows
        /// is islem_sifresi, not firmalar_id, so telling one sent row from another rests on that
        /// column.
        /// </summary>
        private async Task uploadFirmList()
        {
            // Resets the status label colour and the progress bar before logging, so a colour or
            // value left by an earlier step does not carry into this upload.
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Firmalar bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));


            // The connection is opened only when checkConnectionStatus returns true, and the
            // matching close at the end runs only when it returns false. The state con is left in
            // therefore depends on what that helper reports at each of the two points.
            if (allFunction.checkConnectionStatus(con) == true) con.Open();

            // TOP dataCount caps one batch, and ORDER BY islem_sifresi fixes which rows form it.
            // The flag step below marks the islem_sifresi values that were sent.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP "+ dataCount.ToString() + " firmalar_id,firma_adi,tarih,saat,durum,islem_sifresi,yetkili_adi,sabit_tel,cep_tel,adres,vergi_dairesi,vergi_no FROM firmalar WHERE guncelleme=0 ORDER BY islem_sifresi ASC", con);

            DataSet ds = new DataSet();
            // The result goes into a table named icerik, and every later Rows lookup refers to
            // that name, so renaming it here means changing each lookup below.
            adptr.Fill(ds, "icerik");
            // Row count of this batch, from 0 up to dataCount. It sizes every array below.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;

            // With no pending rows, nothing is serialized, no file is produced and no row is
            // flagged; only the connection handling at the end runs.
            if(toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet firma bilgisi sunucuya aktarılıyor.", default(Color));

                // A single requestForList carries the whole batch. The first four fields identify
                // the sender and the upload type, and each selected column becomes its own string
                // array of length toplamkayit. The arrays are parallel, so index i in every one of
                // them describes the same row.
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "firmList";
                rfl.firmalar_idleri = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.yetkili_adlari = new string[toplamkayit];
                rfl.sabit_teller = new string[toplamkayit];
                rfl.cep_teller = new string[toplamkayit];
                rfl.adresler = new string[toplamkayit];
                rfl.firma_adlari = new string[toplamkayit];
                rfl.vergi_daireleri = new string[toplamkayit];
                rfl.vergi_nolari = new string[toplamkayit];

                // Records for the rest of the form that this run found data to send; this method
                // only ever sets it to true. The label shows 0 out of the batch size.
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();

                // Columns are read by their position in the SELECT list, not by name: firma_adi is
                // ordinal 1 and vergi_no is ordinal 11. Adding or reordering a column in the query
                // without shifting these indices puts values into the wrong arrays. A NULL column
                // arrives as DBNull, whose ToString gives an empty string.
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];

                    rfl.firmalar_idleri[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.firma_adlari[i] = kayit.ItemArray.GetValue(1).ToString();
                    // Date and time columns go through the allFunction converters before they are
                    // sent; every other column is sent as the plain text its ToString produces.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(2).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(3).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.yetkili_adlari[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.sabit_teller[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.cep_teller[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.adresler[i] = kayit.ItemArray.GetValue(9).ToString();
                    rfl.vergi_daireleri[i] = kayit.ItemArray.GetValue(10).ToString();
                    rfl.vergi_nolari[i] = kayit.ItemArray.GetValue(11).ToString();
                }

                // Both paths share the prefix of firm id, appKey and type, but each one calls
                // RandomString(10) separately. The text file and the zip file therefore get
                // different ten-character suffixes, for example ...-firmList-<ten chars>.txt and
                // ...-firmList-<other ten chars>.zip, and a clash with an earlier run's file is
                // unlikely.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";

                // ignoreNullJSON is the serializer settings object used by all four uploads.
                // requestForList has fields for every upload type, and the fields this method does
                // not fill stay null.
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // The whole batch is flagged or none of it is. A false result leaves every row at
                // guncelleme=0, so those rows are selected again on a later run.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);

                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "firmalar", "islem_sifresi", rfl.islem_sifreleri);
                }

                entegrasyonDetayYaz(toplamkayit.ToString() + " adet firma bilgisi sunucuya aktarıldı.", default(Color));
            }

            // Pairs with the open above. Because con is a shared form field, whether it stays open
            // here matters to the next upload method that uses it.
            if (allFunction.checkConnectionStatus(con) == false) con.Close();
        }

        /// <summary>
        /// Sends one batch of purchase-invoice header rows from alis_faturalari_bilgiler, ordered
        /// and flagged by afb_id. It runs the same steps as uploadFirmList, with sixteen columns
        /// instead of twelve.
        /// </summary>
        private async Task uploadInvoiceInfoList()
        {
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Alış faturaları bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));


            if (allFunction.checkConnectionStatus(con) == true) con.Open();

            // The batch is ordered by afb_id. The flag step below marks the afb_id values that
            // were sent.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount.ToString() + " fatura_no,fatura_tarih,firmalar_id,irsaliye_no,belge_no,sevk_tarihi,odeme_tipi,fatura_notu,durum,tarih,saat,islem_sifresi,afb_id,iskonto_degeri,iskonto_turu,iade_fatura FROM alis_faturalari_bilgiler WHERE guncelleme=0 ORDER BY afb_id ASC", con);

            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            // Example: with dataCount at 500 and 1,200 pending headers, this run takes the 500
            // lowest afb_id values. If those are flagged, the next run takes the following 500,
            // and a third run takes the last 200.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;

            if(toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet alış faturası bilgisi sunucuya aktarılıyor.", default(Color));

                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "invoiceInfoList";
                rfl.fatura_nolari = new string[toplamkayit];
                rfl.fatura_tarihleri = new string[toplamkayit];
                rfl.firmalar_idleri = new string[toplamkayit];
                rfl.irsaliye_nolari = new string[toplamkayit];
                rfl.belge_nolari = new string[toplamkayit];
                rfl.sevk_tarihleri = new string[toplamkayit];
                rfl.odeme_tipleri = new string[toplamkayit];
                rfl.fatura_notlari = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.afb_idler = new string[toplamkayit];
                rfl.iskonto_degerleri = new string[toplamkayit];
                rfl.iskonto_turleri = new string[toplamkayit];
                rfl.iade_faturalar = new string[toplamkayit];

                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();

                // Three columns here are dates: fatura_tarih, sevk_tarihi and tarih, at ordinals
                // 1, 5 and 9, all go through convertDateToService, while saat at ordinal 10 uses
                // the time converter. iskonto_degeri, iskonto_turu and iade_fatura are sent as
                // plain text and arrive empty if they are NULL in the table.
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];

                    rfl.fatura_nolari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.fatura_tarihleri[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(1).ToString());
                    rfl.firmalar_idleri[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.irsaliye_nolari[i]= kayit.ItemArray.GetValue(3).ToString();
                    rfl.belge_nolari[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.sevk_tarihleri[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(5).ToString());
                    rfl.odeme_tipleri[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.fatura_notlari[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(9).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(10).ToString());
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(11).ToString();
                    // afb_id is both a payload column and the key passed to the flag step below,
                    // so the values sent and the list of rows marked are the same array.
                    rfl.afb_idler[i] = kayit.ItemArray.GetValue(12).ToString();
                    rfl.iskonto_degerleri[i] = kayit.ItemArray.GetValue(13).ToString();
                    rfl.iskonto_turleri[i] = kayit.ItemArray.GetValue(14).ToString();
                    rfl.iade_faturalar[i] = kayit.ItemArray.GetValue(15).ToString();
                }

                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";

                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);

                if (requestResult)
                {
                    // Only the rows whose afb_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "alis_faturalari_bilgiler", "afb_id", rfl.afb_idler);
                }

                entegrasyonDetayYaz(toplamkayit.ToString() + " adet alış faturası bilgisi sunucuya aktarıldı.", default(Color));
            }

            if (allFunction.checkConnectionStatus(con) == false) con.Close();
        }

        /// <summary>
        /// Sends one batch of purchase-invoice product lines from alis_faturalari_urunler, ordered
        /// and flagged by afu_id. Unlike the two methods above, it does not reset label35's colour.
        /// </summary>
        private async Task uploadInvoiceProductsList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Alış faturaları ürün bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));


            if (allFunction.checkConnectionStatus(con) == true) con.Open();

            // The four extra discount columns are wrapped in ISNULL(...,0), so a missing value is
            // sent as the text 0 rather than an empty string. Those result columns have no name,
            // which does not matter because they are read by position. The first discount column,
            // iskonto, has no such wrapping, so a NULL there arrives as an empty string.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount.ToString() + " fatura_no,fatura_tarih,firmalar_id,urun_barkodu,adet,birim_fiyati,iskonto,kdv,kdvsiz_tutar,kdvli_tutar,durum,tarih,saat,islem_sifresi,afu_id,ISNULL(iskonto_2, 0 ),ISNULL(iskonto_3, 0 ),ISNULL(iskonto_4, 0 ),ISNULL(iskonto_5, 0 ) FROM alis_faturalari_urunler WHERE guncelleme=0 ORDER BY afu_id ASC", con);

            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;

            if(toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet alış faturası ürün bilgisi sunucuya aktarılıyor.", default(Color));

                // The arrays are allocated in a different order from the SELECT list. That order
                // has no effect; only the ordinal used in each assignment below decides which
                // column fills which array.
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "invoiceProductsList";
                rfl.fatura_nolari = new string[toplamkayit];
                rfl.fatura_tarihleri = new string[toplamkayit];
                rfl.firmalar_idleri = new string[toplamkayit];
                rfl.iskontolar = new string[toplamkayit];
                rfl.kdvsiz_tutarlar = new string[toplamkayit];
                rfl.kdvli_tutarlar = new string[toplamkayit];
                rfl.iskonto_2ler = new string[toplamkayit];
                rfl.iskonto_3ler = new string[toplamkayit];
                rfl.iskonto_4ler = new string[toplamkayit];
                rfl.iskonto_5ler = new string[toplamkayit];
                rfl.urun_barkodlari = new string[toplamkayit];
                rfl.adetler = new string[toplamkayit];
                rfl.birim_fiyatlar = new string[toplamkayit];
                rfl.kdvler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.afu_idler = new string[toplamkayit];

                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();

                // Ordinal map for this query: 0 to 2 are fatura_no, fatura_tarih and firmalar_id;
                // 3 to 9 run from urun_barkodu to kdvli_tutar; 10 to 12 are durum, tarih and saat;
                // 13 is islem_sifresi; 14 is afu_id; and 15 to 18 are iskonto_2 to iskonto_5.
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];

                    rfl.fatura_nolari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.fatura_tarihleri[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(1).ToString());
                    rfl.firmalar_idleri[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.urun_barkodlari[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.adetler[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.birim_fiyatlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.iskontolar[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.kdvler[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.kdvsiz_tutarlar[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.kdvli_tutarlar[i] = kayit.ItemArray.GetValue(9).ToString();
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(10).ToString();
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(11).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(12).ToString());
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(13).ToString();
                    rfl.afu_idler[i] = kayit.ItemArray.GetValue(14).ToString();
                    rfl.iskonto_2ler[i] = kayit.ItemArray.GetValue(15).ToString();
                    rfl.iskonto_3ler[i] = kayit.ItemArray.GetValue(16).ToString();
                    rfl.iskonto_4ler[i] = kayit.ItemArray.GetValue(17).ToString();
                    rfl.iskonto_5ler[i] = kayit.ItemArray.GetValue(18).ToString();
                }

                // The type string, here invoiceProductsList, appears in both file names as well as
                // in the JSON, so files from the different uploads can be told apart in
                // downloadedData.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";

                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);

                // The table and column passed to the flag step must be the ones the batch came
                // from, because the key values in afu_idler only identify rows of
                // alis_faturalari_urunler.
                if (requestResult)
                {
                    // Only the rows whose afu_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "alis_faturalari_urunler", "afu_id", rfl.afu_idler);
                }

                entegrasyonDetayYaz(toplamkayit.ToString() + " adet alış faturası ürün bilgisi sunucuya aktarıldı.", default(Color));
            }

            if (allFunction.checkConnectionStatus(con) == false) con.Close();
        }

        /// <summary>
        /// Sends one batch of refund lines from alis_faturalari_iade, ordered and flagged by
        /// afi_id. Its payload matches the product-line upload plus islem_sifresi_tekil.
        /// </summary>
        private async Task uploadInvoiceRefundProductsList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Alış faturası iade bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));


            if (allFunction.checkConnectionStatus(con) == true) con.Open();

            // As in the product-line query, iskonto_2 to iskonto_5 are read as 0 when NULL. The
            // added islem_sifresi_tekil sits at ordinal 14, which moves afi_id to 15 and the four
            // discounts to 16 through 19, one place later than in uploadInvoiceProductsList.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount.ToString() + " fatura_no,fatura_tarih,firmalar_id,urun_barkodu,adet,birim_fiyati,iskonto,kdv,kdvsiz_tutar,kdvli_tutar,durum,tarih,saat,islem_sifresi,islem_sifresi_tekil,afi_id,ISNULL(iskonto_2, 0 ),ISNULL(iskonto_3, 0 ),ISNULL(iskonto_4, 0 ),ISNULL(iskonto_5, 0 ) FROM alis_faturalari_iade WHERE guncelleme=0 ORDER BY afi_id ASC", con);

            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;

            if(toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet alış faturası iade bilgisi sunucuya aktarılıyor.", default(Color));
                
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "invoiceRefundProductsList";
                rfl.fatura_nolari = new string[toplamkayit];
                rfl.fatura_tarihleri = new string[toplamkayit];
                rfl.firmalar_idleri = new string[toplamkayit];
                rfl.urun_barkodlari = new string[toplamkayit];
                rfl.adetler = new string[toplamkayit];
                rfl.birim_fiyatlar = new string[toplamkayit];
                rfl.iskontolar = new string[toplamkayit];
                rfl.kdvler = new string[toplamkayit];
                rfl.kdvsiz_tutarlar = new string[toplamkayit];
                rfl.kdvli_tutarlar = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.islem_sifresi_tekiller = new string[toplamkayit];
                rfl.afi_idler = new string[toplamkayit];
                rfl.iskonto_2ler = new string[toplamkayit];
                rfl.iskonto_3ler = new string[toplamkayit];
                rfl.iskonto_4ler = new string[toplamkayit];
                rfl.iskonto_5ler = new string[toplamkayit];

                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();

                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];

                    rfl.fatura_nolari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.fatura_tarihleri[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(1).ToString());
                    rfl.firmalar_idleri[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.urun_barkodlari[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.adetler[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.birim_fiyatlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.iskontolar[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.kdvler[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.kdvsiz_tutarlar[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.kdvli_tutarlar[i] = kayit.ItemArray.GetValue(9).ToString();
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(10).ToString();
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(11).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(12).ToString());
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(13).ToString();
                    // islem_sifresi_tekil is sent in its own array next to islem_sifresi. Neither
                    // is used to flag rows in this method; only afi_id is.
                    rfl.islem_sifresi_tekiller[i] = kayit.ItemArray.GetValue(14).ToString();
                    rfl.afi_idler[i] = kayit.ItemArray.GetValue(15).ToString();
                    rfl.iskonto_2ler[i] = kayit.ItemArray.GetValue(16).ToString();
                    rfl.iskonto_3ler[i] = kayit.ItemArray.GetValue(17).ToString();
                    rfl.iskonto_4ler[i] = kayit.ItemArray.GetValue(18).ToString();
                    rfl.iskonto_5ler[i] = kayit.ItemArray.GetValue(19).ToString();
                }

                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";

                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // As in the other uploads, the outcome is a single boolean for the whole batch of
                // up to dataCount refund lines. A partial success cannot be expressed, and a false
                // result leaves every one of them pending.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);

                if (requestResult)
                {
                    // Only the rows whose afi_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "alis_faturalari_iade", "afi_id", rfl.afi_idler);
                }

                entegrasyonDetayYaz(toplamkayit.ToString() + " adet alış faturası iade bilgisi sunucuya aktarıldı.", default(Color));
            }

            if (allFunction.checkConnectionStatus(con) == false) con.Close();
        }
    }
}
