/*
 * Pulls expenses, per-user currency rates and customer receivable payments, either from the server
 * or from a local data file, and upserts them into local SQL tables. Each method serializes a
 * requestForList naming its list type and posts it to generalServiceProcess.php; when the reply's
 * status is true, it loads the JSON array from the file the reply names. Passing localFileAddress
 * skips the server and reads that file instead. Each record is looked up by its pHash, plus date
 * and time for expenses and receivables, then updated if found or inserted if not, with guncelleme
 * set and a current date and time stamp. All three methods share the form's connection con, the
 * urunSQLProcess command field, the guncelVeriVarmi flag and the progress controls, and each
 * deletes the data file it read once processing ends.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Drawing.Layout;
using Spire.Pdf;
using System.Net.Http;
using System.Net.Http.Headers;
using DocumentFormat.OpenXml.Bibliography;
using Hugin.POS.CompactPrinter.FP300;
using System.Management;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Upserts expense records into giderler. An empty localFileAddress means fetch from the
        /// server; a non-empty one is a path relative to the application base directory whose array
        /// is imported and the file then deleted.
        /// </summary>
        private async Task downloadExpenseList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Gider bilgileri kontrol ediliyor...", Color.Empty);
            // The bar is reset here, so each of the three downloads shows its own 0 to 100 run
            // rather than continuing the previous one.
            progressBar1.Value = 0;

            // Taken once before the loop, so every expense written in one run carries the same
            // update date and time.
            var simdiTarih = allFunction.getNowDate();
            var simdiSaat = allFunction.getNowTime();

            var rfl = new requestForList()
            {
                firma_id = globalFirmaID,
                appKey = appKey,
                version = allFunction.version,
                type = "expenseList"
            };

            // The type field is what tells the shared service endpoint which list to prepare; the
            // other fields identify the company, the app key and the client version.
            var requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                // Only the server path fills responseData, so later code that reads
                // responseData["status"] relies on the local path having been taken first whenever
                // responseData is null.
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");

                // JObject.Parse throws on a reply that is not a JSON object, so a malformed server
                // reply ends the method here before anything is written or deleted.
                responseData = JObject.Parse(responseJSON);
            }

            // On the server path responseData is set whenever this point is reached, so this test
            // only lets the local path through with a null reply.
            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;

                if (localFileAddress.Length > 0)
                {
                    // With a local file, the server status is never consulted; the file's array is
                    // processed as is.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // An empty array is treated like no data: no connection work, no progress text and
                // no guncelVeriVarmi change.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    var sira = 1;

                    var guncellenecekVeriSayisi = responseChildrenData.Count();

                    // The connection is opened when checkConnectionStatus reports true and, after
                    // the loop, closed only when it reports false, so the same helper decides both
                    // steps.
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();

                    // Count is already above zero inside this block, so the flag is always set
                    // here; nothing in these methods sets it back to false.
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();

                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet gider " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);

                    // Each record must carry every key read below; a missing key yields a null
                    // token and ToString then throws, ending the run with the connection still
                    // open and the file kept.
                    foreach (JToken childData in responseChildrenData)
                    {
                        var gider_adi = childData["expenseName"].ToString();
                        var odeme_tipi = childData["paymentType"].ToString();
                        var tutar = childData["amount"].ToString();
                        var islem_sifresi = childData["pHash"].ToString();

                        var tarih = childData["date"].ToString();
                        var saat = childData["time"].ToString();
                        var durum = childData["expenseStatus"].ToString();
                        var ggTypes = childData["ggTypes"].ToString();

                        // A new adapter and DataSet are built for each record, so each lookup is
                        // an independent round trip on the shared connection.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT gider_id FROM giderler WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);

                        adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                        adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        // Only whether any row came back matters; more than one matching row still
                        // counts as existing and leads to the update branch.
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        // The lookup and the UPDATE below both match date, time and pHash together,
                        // so only the row that matched is rewritten with this record's values.
                        if (urunVarMi > 0)
                        {
                            urunSQLProcess = new SqlCommand("UPDATE giderler SET gider_adi=@gider_adi,tutar=@tutar,odeme_tipi=@odeme_tipi,durum=@durum,gg_tur_id=@ggTypes,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // A new expense gets guncelleme 1 and the run's stamp just like an
                            // update, so both branches leave the row marked the same way.
                            urunSQLProcess = new SqlCommand("INSERT INTO giderler (gider_adi,tutar,odeme_tipi,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,gg_tur_id) VALUES(@gider_adi,@tutar,@odeme_tipi,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@ggTypes)", con);
                        }

                        // The same parameter set serves both statements; the update simply uses
                        // tarih, saat and islem_sifresi in its WHERE clause, while the insert
                        // stores them as columns.
                        urunSQLProcess.Parameters.Add("@gider_adi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@gider_adi"].Value = gider_adi;

                        urunSQLProcess.Parameters.Add("@odeme_tipi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@odeme_tipi"].Value = odeme_tipi;

                        urunSQLProcess.Parameters.Add("@tutar", SqlDbType.Float);
                        // The amount arrives as text and is converted by the shared helper before
                        // being sent as a SQL float.
                        urunSQLProcess.Parameters["@tutar"].Value = allFunction.convertStringToFloat(tutar);

                        urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;

                        // Date and time are passed as strings with Date and Time types; the
                        // provider converts them when the command runs, so a value it cannot parse
                        // makes ExecuteNonQuery throw.
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.Date);
                        urunSQLProcess.Parameters["@tarih"].Value = tarih;

                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.Time);
                        urunSQLProcess.Parameters["@saat"].Value = saat;

                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@durum"].Value = durum;

                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.Date);
                        urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;

                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.Time);
                        urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;

                        urunSQLProcess.Parameters.Add("@ggTypes", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@ggTypes"].Value = ggTypes;

                        // The command is stored in the urunSQLProcess field, not a local, so it
                        // stays reachable after the loop and is replaced on each record.
                        var rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // A record that touches no rows leaves the text and bar at their last
                        // values, but sira still advances, so the next successful record jumps
                        // them forward.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // Integer division keeps the value within 0 to 100 for sira from 1 to
                            // the count; with 3 records the bar reads 33, 66, then 100.
                            progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                        }



                        sira++;
                    }

                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet gider sunucudan indirildi.", Color.Empty);

                    // Closing is tied to the same helper result that decided the opening, so the
                    // connection's state after the method follows whatever that helper reports at
                    // this point.
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }


                //eğer yerel dosyadan işlenmemiş ise indirilen dosyayı sil
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");

                // If localFileAddress is still empty, the combined path is the base directory
                // itself; File.Exists returns false for a directory, so nothing is deleted.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Upserts currency rate records into gunluk_kur_uye, following the same fetch, loop,
        /// progress and file-delete steps as the expense method.
        /// </summary>
        private async Task downloadUserCurrencyList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Kur bilgileri kontrol ediliyor...", Color.Empty);
            // Unlike the other two methods, no run-wide timestamp is taken here; each record reads
            // the current date and time when its parameters are added.
            progressBar1.Value = 0;

            var rfl = new requestForList()
            {
                firma_id = globalFirmaID,
                appKey = appKey,
                version = allFunction.version,
                type = "userCurrencyList"
            };

            var requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");

                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;

                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    var sira = 1;

                    var guncellenecekVeriSayisi = responseChildrenData.Count();

                    if (allFunction.checkConnectionStatus(con))
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();

                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet kur bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);

                    foreach (JToken childData in responseChildrenData)
                    {
                        // currencyDate is kept as text and stored in kur_tarih as given, while the
                        // twelve currency values are converted to numbers below.
                        var kur_tarih = childData["currencyDate"].ToString();
                        var _TRY = childData["TRY"].ToString();
                        var _USD = childData["USD"].ToString();
                        var _EUR = childData["EUR"].ToString();
                        var _GBP = childData["GBP"].ToString();
                        var _CHF = childData["CHF"].ToString();
                        var _JPY = childData["JPY"].ToString();
                        var _AZN = childData["AZN"].ToString();
                        var _RUB = childData["RUB"].ToString();
                        var _SAR = childData["SAR"].ToString();
                        var _GEL = childData["GEL"].ToString();
                        var _IQD = childData["IQD"].ToString();
                        var _IRR = childData["IRR"].ToString();

                        var tarih = childData["date"].ToString();
                        var saat = childData["time"].ToString();
                        var islem_sifresi = childData["pHash"].ToString();

                        // Existence is decided by pHash alone here, and TOP 1 limits the lookup to
                        // one row even if several share the hash.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 id FROM gunluk_kur_uye WHERE islem_sifresi=@islem_sifresi", con);

                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        if (urunVarMi > 0)
                        {
                            // The UPDATE also matches by pHash only, so it rewrites every row with
                            // that hash, including their tarih and saat columns, which come from
                            // the record.
                            urunSQLProcess = new SqlCommand("UPDATE gunluk_kur_uye SET kur_tarih=@kur_tarih,TRY=@TRY,USD=@USD,EUR=@EUR,GBP=@GBP,CHF=@CHF,JPY=@JPY,AZN=@AZN,RUB=@RUB,SAR=@SAR,GEL=@GEL,IQD=@IQD,IRR=@IRR,tarih=@tarih,saat=@saat,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // guncelleme is written as '1', the same value the update sets.
                            urunSQLProcess = new SqlCommand("INSERT INTO gunluk_kur_uye (kur_tarih,TRY,USD,EUR,GBP,CHF,JPY,AZN,RUB,SAR,GEL,IQD,IRR,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi) VALUES(@kur_tarih,@TRY,@USD,@EUR,@GBP,@CHF,@JPY,@AZN,@RUB,@SAR,@GEL,@IQD,@IRR,@tarih,@saat,'1',@simdiTarih,@simdiSaat,@islem_sifresi)", con);
                        }

                        // AddWithValue infers each SQL type from the .NET value, so kur_tarih,
                        // tarih and saat go as strings and the rates go as whatever type
                        // convertStringToFloat returns.
                        urunSQLProcess.Parameters.AddWithValue("@kur_tarih", kur_tarih);
                        urunSQLProcess.Parameters.AddWithValue("@TRY", allFunction.convertStringToFloat(_TRY));
                        urunSQLProcess.Parameters.AddWithValue("@USD", allFunction.convertStringToFloat(_USD));
                        urunSQLProcess.Parameters.AddWithValue("@EUR", allFunction.convertStringToFloat(_EUR));
                        urunSQLProcess.Parameters.AddWithValue("@GBP", allFunction.convertStringToFloat(_GBP));
                        urunSQLProcess.Parameters.AddWithValue("@CHF", allFunction.convertStringToFloat(_CHF));
                        urunSQLProcess.Parameters.AddWithValue("@JPY", allFunction.convertStringToFloat(_JPY));
                        urunSQLProcess.Parameters.AddWithValue("@AZN", allFunction.convertStringToFloat(_AZN));
                        urunSQLProcess.Parameters.AddWithValue("@RUB", allFunction.convertStringToFloat(_RUB));
                        urunSQLProcess.Parameters.AddWithValue("@SAR", allFunction.convertStringToFloat(_SAR));
                        urunSQLProcess.Parameters.AddWithValue("@GEL", allFunction.convertStringToFloat(_GEL));
                        urunSQLProcess.Parameters.AddWithValue("@IQD", allFunction.convertStringToFloat(_IQD));
                        urunSQLProcess.Parameters.AddWithValue("@IRR", allFunction.convertStringToFloat(_IRR));
                        urunSQLProcess.Parameters.AddWithValue("@tarih", tarih);
                        urunSQLProcess.Parameters.AddWithValue("@saat", saat);
                        // Called per record, so records in one run can carry slightly different
                        // update stamps.
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", allFunction.getNowDate());
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", allFunction.getNowTime());
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        var rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // Progress follows the same integer percentage as the expense loop,
                            // advancing only on records that changed a row.
                            progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                        }

                        sira++;
                    }

                    // Reached only after every record in the array has been processed; an
                    // exception on any record skips this message, the close and the file delete.
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet kur bilgisi sunucudan indirildi.", Color.Empty);

                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }

                //eğer yerel dosyadan işlenmemiş ise indirilen dosyayı sil
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");

                // The file is removed after processing whether the records came from a local
                // import or a server download, so the same file is not imported again.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Upserts customer receivable payment records into musteriler_alacak_odeme, with the same
        /// fetch, loop, progress and cleanup as the expense method.
        /// </summary>
        private async Task downloadReceivablesList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Alınan ödeme bilgileri kontrol ediliyor...", Color.Empty);
            progressBar1.Value = 0;

            // Captured once, so all receivables written in this run share one update date and
            // time.
            var simdiTarih = allFunction.getNowDate();
            var simdiSaat = allFunction.getNowTime();

            var rfl = new requestForList()
            {
                firma_id = globalFirmaID,
                appKey = appKey,
                version = allFunction.version,
                type = "receivablesList"
            };

            var requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");

                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;

                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    var sira = 1;

                    var guncellenecekVeriSayisi = responseChildrenData.Count();

                    if (allFunction.checkConnectionStatus(con))
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();

                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet müşteri alcakları " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);

                    foreach (JToken childData in responseChildrenData)
                    {
                        // customerName is stored as text in musteri_adi; no link to a customer row
                        // is made here.
                        var musteri_adi = childData["customerName"].ToString();
                        var type = childData["receivableType"].ToString();
                        var alacak_notu = childData["receivableNote"].ToString();
                        var tutar = childData["amount"].ToString();
                        var islem_sifresi = childData["pHash"].ToString();
                        var tarih = childData["date"].ToString();
                        var saat = childData["time"].ToString();
                        var durum = childData["receivableStatus"].ToString();

                        // As with expenses, a receivable counts as existing only when date, time
                        // and pHash all match, so a record whose date or time changed is inserted
                        // as a new row.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT alacak_id FROM musteriler_alacak_odeme WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);

                        adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                        adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        if (urunVarMi > 0)
                        {
                            // tarih, saat and islem_sifresi stay unchanged on update because they
                            // are the match key.
                            urunSQLProcess = new SqlCommand("UPDATE musteriler_alacak_odeme SET musteri_adi=@musteri_adi,type=@type,tutar=@tutar,alacak_notu=@alacak_notu,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // durum is written on insert as well as update, so a new row starts
                            // with the status the record carries.
                            urunSQLProcess = new SqlCommand("INSERT INTO musteriler_alacak_odeme (musteri_adi,type,tutar,alacak_notu,tarih,saat,durum,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi) VALUES(@musteri_adi,@type,@tutar,@alacak_notu,@tarih,@saat,@durum,1,@simdiTarih,@simdiSaat,@islem_sifresi)", con);
                        }

                        urunSQLProcess.Parameters.Add("@musteri_adi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@musteri_adi"].Value = musteri_adi;

                        urunSQLProcess.Parameters.Add("@type", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@type"].Value = type;

                        urunSQLProcess.Parameters.Add("@alacak_notu", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@alacak_notu"].Value = alacak_notu;

                        urunSQLProcess.Parameters.Add("@tutar", SqlDbType.Float);
                        // The amount goes through the shared string-to-number helper before being
                        // sent as a SQL float, as in the expense loop.
                        urunSQLProcess.Parameters["@tutar"].Value = allFunction.convertStringToFloat(tutar);

                        urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;

                        // As in the expense loop, these string values are converted to SQL date
                        // and time only when the command executes.
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.Date);
                        urunSQLProcess.Parameters["@tarih"].Value = tarih;

                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.Time);
                        urunSQLProcess.Parameters["@saat"].Value = saat;

                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@durum"].Value = durum;

                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.Date);
                        urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;

                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.Time);
                        urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;

                        // The affected-row count is only used to decide whether to move the
                        // progress display; a zero result is not reported anywhere else.
                        var rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // Same integer percentage as above; with 4 records the bar reads 25,
                            // 50, 75, 100.
                            progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                        }

                        sira++;
                    }

                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet müşteri alacakları sunucudan indirildi.", Color.Empty);

                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }

                //eğer yerel dosyadan işlenmemiş ise indirilen dosyayı sil
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");

                // Deletes the processed file relative to the base directory; when the server reply
                // had a false status, the path stays empty and nothing is removed.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }
    }
}
