/*
 * Loads three kinds of records into SQL Server: incomes, firms, and firm payment/debt entries. The
 * data comes either from the server or from a local file, and each record is written as an update
 * or an insert. Each method follows the same path: it serializes a requestForList tagged with a
 * list type and posts it to generalServiceProcess.php. When the reply's status is true, it loads
 * the JSON array named by fileAdress through allFunction. It then looks up each element by a match
 * key and runs UPDATE or INSERT. The methods share the form's connection con, the command field
 * urunSQLProcess, progressBar1, the guncellenecek_veri_sayisi label and the guncelVeriVarmi flag.
 * When a method finishes, the data file it worked from is deleted from the application directory.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        //gelir listesi    
        private async Task downloadIncomeList(string localFileAddress = "")
        {
            // Loads income records into gelirler. With an empty localFileAddress the list comes
            // from the server; with a path, the records are read from that file and the server is
            // never contacted.
            entegrasyonDetayYaz("Gelir bilgileri kontrol ediliyor...");
            progressBar1.Value = 0;
            // Both timestamps are taken once before the loop, so every row written in this run
            // carries the same guncelleme_tarih and guncelleme_saat.
            String simdiTarih = allFunction.getNowDate();
            String simdiSaat = allFunction.getNowTime();
            requestForList rfl = new requestForList()
            {
                firma_id = globalFirmaID,
                appKey = appKey,
                version = allFunction.version,
                type = "incomeList"
            };
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            // Only server mode fills responseData. In local mode it stays null, which is why each
            // later status check is paired with a test on localFileAddress.
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                // JObject.Parse throws on a reply that is not a JSON object, and nothing here
                // catches it, so the exception leaves the method before any file or database work.
                responseData = JObject.Parse(responseJSON);
            }
            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                if (localFileAddress.Length > 0)
                {
                    // In local mode the status flag is not consulted; whatever array the file
                    // yields is imported.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<Boolean>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());
                // A null or empty array skips all database work. The file deletion at the end of
                // the outer block still runs.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    // The open here and the close in the finally block use the same check with
                    // opposite results. The connection is opened when the check is true and closed
                    // when it is false.
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    try
                    {
                        if (guncellenecekVeriSayisi > 0)
                            guncelVeriVarmi = true;
                        // The counter starts at "0 / N" and is rewritten after each successful
                        // write.
                        guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                        entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet gelir " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                        foreach (JToken childData in responseChildrenData)
                        {
                            // A record missing any of these keys makes the indexer return null,
                            // and the ToString call then throws. A key holding JSON null yields an
                            // empty string instead.
                            String gelir_adi = childData["incomeName"].ToString();
                            String odeme_tipi = childData["paymentType"].ToString();
                            String tutar = childData["amount"].ToString();
                            String islem_sifresi = childData["pHash"].ToString();
                            String tarih = childData["date"].ToString();
                            String saat = childData["time"].ToString();
                            String durum = childData["incomeStatus"].ToString();
                            string ggTypes = childData["ggTypes"].ToString();
                            // An income counts as already stored when a row has the same date,
                            // time and pHash; all three must match. A new pHash on the same date
                            // and time produces a new row.
                            SqlDataAdapter adptr = new SqlDataAdapter("SELECT gelir_id FROM gelirler WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                            adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                            adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                            adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                            DataSet ds = new DataSet();
                            adptr.Fill(ds, "icerik");
                            int urunVarMi = ds.Tables["icerik"].Rows.Count;
                            // Any matching row, even more than one, selects the UPDATE branch.
                            // Otherwise the record is inserted.
                            if (urunVarMi > 0)
                            {
                                // The UPDATE leaves the three match columns untouched, rewrites
                                // the other fields, and sets guncelleme to '1' with the run's
                                // timestamps.
                                urunSQLProcess = new SqlCommand("UPDATE gelirler SET gelir_adi=@gelir_adi,tutar=@tutar,odeme_tipi=@odeme_tipi,durum=@durum,gg_tur_id=@ggTypes,guncelleme='1',"
                                    + "guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                            }
                            else
                            {
                                // The INSERT stores the literal 1 in guncelleme, so inserted and
                                // updated rows carry the same flag.
                                urunSQLProcess = new SqlCommand("INSERT INTO gelirler (gelir_adi,tutar,odeme_tipi,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,gg_tur_id) "
                                    + "VALUES(@gelir_adi,@tutar,@odeme_tipi,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@ggTypes)", con);
                            }
                            urunSQLProcess.Parameters.Add("@gelir_adi", SqlDbType.VarChar); urunSQLProcess.Parameters["@gelir_adi"].Value = gelir_adi;
                            urunSQLProcess.Parameters.Add("@odeme_tipi", SqlDbType.VarChar); urunSQLProcess.Parameters["@odeme_tipi"].Value = odeme_tipi;
                            // The amount arrives as text and is converted through
                            // convertStringToFloat before being bound as a Float.
                            urunSQLProcess.Parameters.Add("@tutar", SqlDbType.Float); urunSQLProcess.Parameters["@tutar"].Value = allFunction.convertStringToFloat(tutar);
                            urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar); urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;
                            // tarih and saat are bound as Date and Time from strings. The
                            // conversion happens when the command runs, so a malformed value makes
                            // ExecuteNonQuery throw.
                            urunSQLProcess.Parameters.Add("@tarih", SqlDbType.Date); urunSQLProcess.Parameters["@tarih"].Value = tarih;
                            urunSQLProcess.Parameters.Add("@saat", SqlDbType.Time); urunSQLProcess.Parameters["@saat"].Value = saat;
                            urunSQLProcess.Parameters.Add("@durum", SqlDbType.VarChar); urunSQLProcess.Parameters["@durum"].Value = durum;
                            urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                            urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;
                            urunSQLProcess.Parameters.Add("@ggTypes", SqlDbType.VarChar); urunSQLProcess.Parameters["@ggTypes"].Value = ggTypes;
                            // rowsAffected gates only the progress display. A write that touches
                            // no row still counts in sira, so the label can jump over numbers.
                            int rowsAffected = urunSQLProcess.ExecuteNonQuery();
                            if (rowsAffected > 0)
                            {
                                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                                // The percentage uses integer division. With 3 records the bar
                                // shows 33, 66 and then 100 after the last row.
                                progressBar1.Value = sira * 100 / guncellenecekVeriSayisi;
                            }
                            sira++;
                        }
                        // This line runs only if every record was written without an exception.
                        entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet gelir sunucudan indirildi.");
                    }
                    finally
                    {
                        // Because this sits in finally, the connection is closed on an exception
                        // as well, subject to the same status check as the open.
                        if (!allFunction.checkConnectionStatus(con))
                            con.Close();
                    }
                }
                // In server mode the local copy's name is rebuilt from fileAdress. For example,
                // "inc.json" becomes "downloadedData/inc.txt".
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<Boolean>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // The path is relative to the application's base directory. In local mode this
                // removes the file that was just imported. In server mode with a false status,
                // localFileAddress stays empty, and File.Exists on the bare directory returns
                // false, so nothing is deleted.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        // firma listesi
        private async Task downloadFirmList(string localFileAddress = "")
        {
            // Loads firm records into firmalar using the same server-or-local flow as the income
            // import. Each firm is matched on its firmID and pHash.
            entegrasyonDetayYaz("Firma bilgileri kontrol ediliyor...");
            progressBar1.Value = 0;
            String simdiTarih = allFunction.getNowDate();
            String simdiSaat = allFunction.getNowTime();
            requestForList rfl = new requestForList()
            {
                firma_id = globalFirmaID,
                appKey = appKey,
                version = allFunction.version,
                type = "firmList"
            };
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            // Server mode is chosen by an empty localFileAddress, exactly as in the income import.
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
                    // A local file is imported whatever the server would report.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<Boolean>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());
                // A null or empty array skips the database block, but the cleanup below still
                // runs.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet firma bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (JToken childData in responseChildrenData)
                    {
                        // firmID is stored as the table's firmalar_id, so a firm keeps the
                        // server's identifier rather than getting a local one.
                        String firmalar_id = childData["firmID"].ToString();
                        String firma_adi = childData["firmName"].ToString();
                        String islem_sifresi = childData["pHash"].ToString();
                        String tarih = childData["date"].ToString();
                        String saat = childData["time"].ToString();
                        String durum = childData["firmStatus"].ToString();
                        String yetkili_adi = childData["contactName"].ToString();
                        String sabit_tel = childData["officeNo"].ToString();
                        String cep_tel = childData["gsmNo"].ToString();
                        String adres = childData["address"].ToString();
                        String vergi_dairesi = childData["taxOffice"].ToString();
                        String vergi_no = childData["taxNo"].ToString();

                        // The match key is the firm id together with pHash. The same firm id with
                        // a different pHash is treated as a new firm and inserted.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT firmalar_id FROM firmalar WHERE firmalar_id=@firmalar_id AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@firmalar_id", firmalar_id);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // The UPDATE rewrites contact, address, tax and status fields but
                            // leaves the original tarih and saat in place.
                            urunSQLProcess = new SqlCommand("UPDATE firmalar SET firma_adi=@firma_adi,yetkili_adi=@yetkili_adi,sabit_tel=@sabit_tel,cep_tel=@cep_tel,"
                                + "adres=@adres,vergi_dairesi=@vergi_dairesi,vergi_no=@vergi_no,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,"
                                + "guncelleme_saat=@simdiSaat WHERE firmalar_id=@firmalar_id AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // The INSERT writes the server's tarih and saat along with the literal
                            // 1 in guncelleme.
                            urunSQLProcess = new SqlCommand("INSERT INTO firmalar (firmalar_id,firma_adi,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,yetkili_adi,"
                                + "sabit_tel,cep_tel,adres,vergi_dairesi,vergi_no) VALUES(@firmalar_id,@firma_adi,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@yetkili_adi,"
                                + "@sabit_tel,@cep_tel,@adres,@vergi_dairesi,@vergi_no)", con);
                        }
                        // All values here are strings passed through AddWithValue, so their SQL
                        // types are inferred from .NET strings rather than declared.
                        urunSQLProcess.Parameters.AddWithValue("@firmalar_id", firmalar_id);
                        urunSQLProcess.Parameters.AddWithValue("@firma_adi", firma_adi);
                        urunSQLProcess.Parameters.AddWithValue("@yetkili_adi", yetkili_adi);
                        urunSQLProcess.Parameters.AddWithValue("@sabit_tel", sabit_tel);
                        urunSQLProcess.Parameters.AddWithValue("@cep_tel", cep_tel);
                        urunSQLProcess.Parameters.AddWithValue("@adres", adres);
                        urunSQLProcess.Parameters.AddWithValue("@vergi_dairesi", vergi_dairesi);
                        urunSQLProcess.Parameters.AddWithValue("@vergi_no", vergi_no);
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        // @tarih and @saat are bound for both statements, though only the INSERT
                        // refers to them.
                        urunSQLProcess.Parameters.AddWithValue("@tarih", tarih);
                        urunSQLProcess.Parameters.AddWithValue("@saat", saat);
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                        // The progress update is gated on rowsAffected the same way as in the
                        // income import.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // With integer division, 4 firms give 25, 50, 75 and then 100.
                            progressBar1.Value = sira * 100 / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    // This is reached only after every record has been written.
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet firma bilgisi sunucudan indirildi.");
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
                // The downloaded file's local name is rebuilt under downloadedData with a .txt
                // extension, as in the income import.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<Boolean>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // This deletes either the imported local file or the server copy's local file.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        // firma ödeme - borç listesi
        private async Task downloadPaymentDebtList(string localFileAddress = "")
        {
            // Loads firm payment/debt entries into firmalar_borc_odeme using the same
            // server-or-local flow. Each entry is matched on firm id, date and pHash.
            entegrasyonDetayYaz("Firma ödeme-borç bilgileri kontrol ediliyor...");
            progressBar1.Value = 0;
            String simdiTarih = allFunction.getNowDate();
            String simdiSaat = allFunction.getNowTime();
            requestForList rfl = new requestForList()
            {
                firma_id = globalFirmaID,
                appKey = appKey,
                version = allFunction.version,
                type = "paymentDebtList"
            };
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            // An empty localFileAddress selects server mode; otherwise the server is skipped.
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
                    // The path is read as is; there is no status check in this branch.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<Boolean>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());
                // With no entries, only the file cleanup below runs.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    // The open and close use opposite results of the same connection check. There
                    // is no finally block here.
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet firma ödeme / borç işlemi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (JToken childData in responseChildrenData)
                    {
                        // firmID links each entry to a firm row through firmalar_id, but no
                        // existence check on firmalar is done.
                        String firmalar_id = childData["firmID"].ToString();
                        String bilgi = childData["processNote"].ToString();
                        String tur = childData["processType"].ToString();
                        String odeme_tipi = childData["paymentType"].ToString();
                        String tutar = childData["amount"].ToString();
                        String islem_sifresi = childData["pHash"].ToString();
                        String tarih = childData["date"].ToString();
                        String saat = childData["time"].ToString();
                        String durum = childData["processStatus"].ToString();
                        // An entry is matched on firm id, date and pHash. Unlike the income key,
                        // time is not part of the match.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT firmalar_id FROM firmalar_borc_odeme WHERE firmalar_id=@firmalar_id AND tarih=@tarih AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@firmalar_id", firmalar_id);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // The UPDATE rewrites note, type, amount, payment type and status, and
                            // stamps the run's timestamps. saat keeps its stored value.
                            urunSQLProcess = new SqlCommand("UPDATE firmalar_borc_odeme SET bilgi=@bilgi,tur=@tur,tutar=@tutar,odeme_tipi=@odeme_tipi,durum=@durum,guncelleme='1',"
                                + "guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE firmalar_id=@firmalar_id AND tarih=@tarih AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            urunSQLProcess = new SqlCommand("INSERT INTO firmalar_borc_odeme (firmalar_id,bilgi,tur,tutar,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,odeme_tipi) "
                                + "VALUES(@firmalar_id,@bilgi,@tur,@tutar,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@odeme_tipi)", con);
                        }
                        urunSQLProcess.Parameters.Add("@firmalar_id", SqlDbType.VarChar); urunSQLProcess.Parameters["@firmalar_id"].Value = firmalar_id;
                        urunSQLProcess.Parameters.Add("@bilgi", SqlDbType.VarChar); urunSQLProcess.Parameters["@bilgi"].Value = bilgi;
                        // processType and processStatus are converted to integers through
                        // convertStringToInteger and bound as Int.
                        urunSQLProcess.Parameters.Add("@tur", SqlDbType.Int); urunSQLProcess.Parameters["@tur"].Value = allFunction.convertStringToInteger(tur);
                        urunSQLProcess.Parameters.Add("@odeme_tipi", SqlDbType.VarChar); urunSQLProcess.Parameters["@odeme_tipi"].Value = odeme_tipi;
                        // The amount goes through convertStringToFloat, as in the income import.
                        urunSQLProcess.Parameters.Add("@tutar", SqlDbType.Float); urunSQLProcess.Parameters["@tutar"].Value = allFunction.convertStringToFloat(tutar);
                        urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar); urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;
                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.Int); urunSQLProcess.Parameters["@durum"].Value = allFunction.convertStringToInteger(durum);
                        // In this table tarih and saat are bound as VarChar strings, not as Date
                        // and Time.
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.VarChar); urunSQLProcess.Parameters["@tarih"].Value = tarih;
                        // @saat is used only by the INSERT; the UPDATE ignores it.
                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.VarChar); urunSQLProcess.Parameters["@saat"].Value = saat;
                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;
                        // The row count drives only the progress display. sira advances either
                        // way.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // Integer percentage: for 2 entries the bar reads 50 and then 100.
                            progressBar1.Value = sira * 100 / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    // This is logged only when the whole loop completes.
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet firma ödeme / borç işlemi sunucudan indirildi.");
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
                // In server mode the downloaded file is located under downloadedData with its
                // extension changed to .txt.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<Boolean>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // This deletes the imported file relative to the base directory, in both local and
                // server mode.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }
    }
}
