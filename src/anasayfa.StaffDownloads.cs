/*
 * Pulls three staff data sets (staffList, staffAuthList and staffInformationList) either from the
 * server or from a local data file. It upserts every record into the local SQL Server tables
 * personeller, personel_yetkileri and personel_kisisel_bilgiler. Each method follows the same
 * path: it asks generalServiceProcess.php for a file address and turns that file into a JArray
 * through allFunction.getDataFile, or it reads the array from localFileAddress. It then opens the
 * shared con and, for each element, selects by key and runs an UPDATE or an INSERT through the
 * shared urunSQLProcess field. Progress goes to label35, guncellenecek_veri_sayisi and
 * progressBar1, and the shared guncelVeriVarmi flag is raised when records arrive. Afterwards the
 * downloaded or local file is deleted, with downloadedDataPath mapping a server file address to a
 * path under downloadedData.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

//Compact Yazıcı
using Hugin.POS.CompactPrinter;
using Hugin.POS.CompactPrinter.FP300;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Upserts personal details into personel_kisisel_bilgiler, keyed by staffID alone. An
        /// empty localFileAddress means the list comes from the server. A non-empty one skips the
        /// request and reads the records through getDataFileFromDirectory, and that same value is
        /// later used to delete the file.
        /// </summary>
        private async Task downloadStaffInformationList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Personel kişisel bilgileri kontrol ediliyor...", Color.Empty);

            // The bar restarts at zero for this step, because each step drives progressBar1 from 0
            // to 100 on its own.
            progressBar1.Value = 0;
            // Date and time are read once, before the loop, so every row written in this run
            // carries the same guncelleme_tarih and guncelleme_saat.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;

            // The type field selects which list generalServiceProcess.php answers for; the body is
            // serialized with the form's shared ignoreNullJSON settings.
            rfl.type = "staffInformationList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);

            string responseJSON = "";
            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                // JObject.Parse throws on a body that is not a JSON object rather than returning
                // null, so a bad response ends the method with an exception before any table is
                // touched.
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            // This is true on the server path once parsing succeeded, and always true on the local
            // path, where responseData stays null.
            if (responseData != null || localFileAddress.Length > 0)
            {
                // On the server path, records are fetched only when status is true. With status
                // false the array stays null, nothing is written, but the file cleanup at the end
                // still runs.
                JArray responseChildrenData = null;
                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>() == true)
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // A null or empty array skips all database work, so con is neither opened nor
                // closed.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // con is the form's shared connection. It is opened here only when
                    // checkConnectionStatus returns true and closed after the loop only when it
                    // returns false, so its state follows that helper's answers.
                    if (allFunction.checkConnectionStatus(con) == true)
                        con.Open();

                    // guncelVeriVarmi is cleared by entegrasyonBaslat at the start of each run,
                    // and it is set here whenever this step receives at least one record.
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    // The label starts at 0 / N; the loop raises the first number as writes
                    // succeed.
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet personel kişisel bilgisi " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);

                    foreach (var childData in responseChildrenData)
                    {
                        // Each field is the indexer result passed through ToString. A key missing
                        // from the element gives null and throws NullReferenceException, while a
                        // JSON null becomes an empty string.
                        string personel_id = childData["staffID"].ToString();
                        string kimlik_no = childData["idNo"].ToString();
                        string telefon = childData["phone"].ToString();
                        string adres = childData["address"].ToString();
                        string kan_grubu = childData["bloodGroup"].ToString();
                        string aranacak_kisi = childData["contactName"].ToString();
                        string gorevi = childData["department"].ToString();
                        string baslangic_maasi = childData["startingSalary"].ToString();
                        string guncel_maasi = childData["currentSalary"].ToString();
                        string iban = childData["iban"].ToString();
                        string diger = childData["other"].ToString();
                        string resim = childData["image"].ToString();

                        // The existence check uses personel_id only. A second element with the
                        // same staffID therefore updates the row that the first element inserted,
                        // instead of adding another.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT personel_id FROM personel_kisisel_bilgiler WHERE personel_id=@personel_id", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@personel_id", personel_id);
                        DataSet ds = new DataSet();
                        // A new DataSet is made for each element. Fill reuses con when it is
                        // already open and opens and closes it by itself when it is closed.
                        adptr.Fill(ds, "icerik");

                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        // Any match, even several rows, selects UPDATE, which then rewrites every
                        // row having that personel_id.
                        if (urunVarMi > 0)
                        {
                            // Both branches set guncelleme to 1 and stamp the run's date and time.
                            // personel_id is only in the WHERE clause, so an update never changes
                            // it.
                            urunSQLProcess = new SqlCommand("UPDATE personel_kisisel_bilgiler SET kimlik_no=@kimlik_no,telefon=@telefon,adres=@adres,kan_grubu=@kan_grubu,aranacak_kisi=@aranacak_kisi,gorevi=@gorevi,baslangic_maasi=@baslangic_maasi,guncel_maasi=@guncel_maasi,iban=@iban,diger=@diger,resim=@resim,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE personel_id=@personel_id", con);
                        }
                        else
                        {
                            urunSQLProcess = new SqlCommand("INSERT INTO personel_kisisel_bilgiler (personel_id,kimlik_no,telefon,adres,kan_grubu,aranacak_kisi,gorevi,baslangic_maasi,guncel_maasi,iban,diger,resim,guncelleme,guncelleme_tarih,guncelleme_saat) VALUES(@personel_id,@kimlik_no,@telefon,@adres,@kan_grubu,@aranacak_kisi,@gorevi,@baslangic_maasi,@guncel_maasi,@iban,@diger,@resim,1,@simdiTarih,@simdiSaat)", con);
                        }

                        // A new SqlCommand is built for each element, so parameters never pile up
                        // across iterations. Every value here is sent as VarChar, including
                        // salaries and the image text.
                        urunSQLProcess.Parameters.Add("@personel_id", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_id"].Value = personel_id;
                        urunSQLProcess.Parameters.Add("@kimlik_no", SqlDbType.VarChar); urunSQLProcess.Parameters["@kimlik_no"].Value = kimlik_no;
                        urunSQLProcess.Parameters.Add("@telefon", SqlDbType.VarChar); urunSQLProcess.Parameters["@telefon"].Value = telefon;
                        urunSQLProcess.Parameters.Add("@adres", SqlDbType.VarChar); urunSQLProcess.Parameters["@adres"].Value = adres;
                        urunSQLProcess.Parameters.Add("@kan_grubu", SqlDbType.VarChar); urunSQLProcess.Parameters["@kan_grubu"].Value = kan_grubu;
                        urunSQLProcess.Parameters.Add("@aranacak_kisi", SqlDbType.VarChar); urunSQLProcess.Parameters["@aranacak_kisi"].Value = aranacak_kisi;
                        urunSQLProcess.Parameters.Add("@gorevi", SqlDbType.VarChar); urunSQLProcess.Parameters["@gorevi"].Value = gorevi;
                        urunSQLProcess.Parameters.Add("@baslangic_maasi", SqlDbType.VarChar); urunSQLProcess.Parameters["@baslangic_maasi"].Value = baslangic_maasi;
                        urunSQLProcess.Parameters.Add("@guncel_maasi", SqlDbType.VarChar); urunSQLProcess.Parameters["@guncel_maasi"].Value = guncel_maasi;
                        urunSQLProcess.Parameters.Add("@iban", SqlDbType.VarChar); urunSQLProcess.Parameters["@iban"].Value = iban;
                        urunSQLProcess.Parameters.Add("@diger", SqlDbType.VarChar); urunSQLProcess.Parameters["@diger"].Value = diger;
                        urunSQLProcess.Parameters.Add("@resim", SqlDbType.VarChar); urunSQLProcess.Parameters["@resim"].Value = resim;
                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;

                        // An SQL error throws here and stops the loop, which leaves the remaining
                        // elements unwritten and skips the close below.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // Only writes that affected a row move the label and bar, but sira
                        // advances regardless, so the shown number is the position in the array.
                        // For element 3 of 12 the bar is 3*100/12 = 25; integer division gives 33
                        // for 1 of 3, and the last element gives 100.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }

                        sira++;
                    }
                    // The count reported is the array size, not the number of writes that affected
                    // rows.
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet personel kişisel bilgisi sunucudan indirildi.", Color.Empty);

                    if (allFunction.checkConnectionStatus(con) == false)
                        con.Close();
                }

                // On the server path, the file to remove is derived from fileAdress through
                // downloadedDataPath. On the local path, the caller's address is used as given.
                if (localFileAddress.Length == 0 && responseData != null)
                    if (responseData["status"].Value<bool>() == true)
                        localFileAddress = downloadedDataPath(responseData["fileAdress"].ToString());
                // The deleted path is BaseDirectory followed by the relative value. When that
                // value is empty (status false, or downloadedDataPath rejected the address), it
                // names the application folder itself, and File.Exists is false for a directory,
                // so nothing is deleted.
                if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + localFileAddress) == true)
                    File.Delete(System.AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Upserts permission rows into personel_yetkileri, keyed by staffID together with pHash.
        /// The same staff id with a different pHash therefore gets a new row rather than replacing
        /// the old one.
        /// </summary>
        private async Task downloadStaffAuthList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Personel yetki bilgileri kontrol ediliyor...", Color.Empty);

            // The start time is taken once so every permission row written in this run shares one
            // update stamp.
            progressBar1.Value = 0;
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;

            // This type value asks the service for the permission list; the rest of the request
            // matches the other staff steps.
            rfl.type = "staffAuthList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);

            string responseJSON = "";
            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                // As in the other steps, a body that is not a JSON object throws from Parse and
                // aborts the method.
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                if (localFileAddress.Length > 0)
                {
                    // Local import reads the array from the given file and never consults the
                    // server response.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>() == true)
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // With no records the connection is left untouched, and only the file cleanup
                // below runs.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // The open and close of con depend on checkConnectionStatus in the same way as
                    // in downloadStaffInformationList.
                    if (allFunction.checkConnectionStatus(con) == true)
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet personel yetki bilgisi " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);

                    foreach (var childData in responseChildrenData)
                    {
                        string personel_id = childData["staffID"].ToString();
                        string musteri = childData["customers"].ToString();
                        string urun_ekle_guncelle = childData["addProduct"].ToString();
                        string urun_sil = childData["deleteProduct"].ToString();
                        // pHash is both stored in islem_sifresi and used in the lookup and UPDATE
                        // key.
                        string islem_sifresi = childData["pHash"].ToString();
                        string firmalar = childData["firms"].ToString();
                        string gelir_giderler = childData["incomeExpense"].ToString();
                        string alis_faturasi = childData["invoice"].ToString();
                        string alis_faturasi_ekleme = childData["addInvoice"].ToString();
                        // Several JSON keys differ from their columns: discount goes to
                        // satis_iskonto, maxDiscount to maks_iskonto, maxDiscountType to
                        // maks_iskonto_turu, and the three report keys go to gunluk_rapor,
                        // tarihsel_rapor and raporda_kar.
                        string satis_iskonto = childData["discount"].ToString();
                        string maxDiscount = childData["maxDiscount"].ToString();
                        string maxDiscountType = childData["maxDiscountType"].ToString();
                        string reportDaily = childData["reportDaily"].ToString();
                        string reportDate = childData["reportDate"].ToString();
                        string reportProfit = childData["reportProfit"].ToString();

                        // The row is matched on both personel_id and islem_sifresi, and the same
                        // pair forms the UPDATE's WHERE clause.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT personel_id FROM personel_yetkileri WHERE personel_id=@personel_id AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@personel_id", personel_id);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");

                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        if (urunVarMi > 0)
                        {
                            // Neither key column is in the SET list, so an update changes only the
                            // permission columns and the update stamp.
                            urunSQLProcess = new SqlCommand("UPDATE personel_yetkileri SET firmalar=@firmalar,gelir_giderler=@gelir_giderler,alis_faturasi=@alis_faturasi,alis_faturasi_ekleme=@alis_faturasi_ekleme,musteri=@musteri,urun_ekle_guncelle=@urun_ekle_guncelle,urun_sil=@urun_sil,satis_iskonto=@satis_iskonto,maks_iskonto=@maxDiscount,maks_iskonto_turu=@maxDiscountType,gunluk_rapor=@reportDaily,tarihsel_rapor=@reportDate,raporda_kar=@reportProfit,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE personel_id=@personel_id AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // The INSERT lists its columns in a different order from the UPDATE.
                            // SqlClient binds parameters by name, so the order of the Add calls
                            // below does not matter.
                            urunSQLProcess = new SqlCommand("INSERT INTO personel_yetkileri (personel_id,musteri,urun_ekle_guncelle,urun_sil,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,firmalar,gelir_giderler,alis_faturasi,alis_faturasi_ekleme,satis_iskonto,maks_iskonto,maks_iskonto_turu,gunluk_rapor,tarihsel_rapor,raporda_kar) VALUES(@personel_id,@musteri,@urun_ekle_guncelle,@urun_sil,1,@simdiTarih,@simdiSaat,@islem_sifresi,@firmalar,@gelir_giderler,@alis_faturasi,@alis_faturasi_ekleme,@satis_iskonto,@maxDiscount,@maxDiscountType,@reportDaily,@reportDate,@reportProfit)", con);
                        }

                        // All permission values, including maxDiscount, are passed as VarChar
                        // text.
                        urunSQLProcess.Parameters.Add("@personel_id", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_id"].Value = personel_id;
                        urunSQLProcess.Parameters.Add("@musteri", SqlDbType.VarChar); urunSQLProcess.Parameters["@musteri"].Value = musteri;
                        urunSQLProcess.Parameters.Add("@urun_ekle_guncelle", SqlDbType.VarChar); urunSQLProcess.Parameters["@urun_ekle_guncelle"].Value = urun_ekle_guncelle;
                        urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar); urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;
                        urunSQLProcess.Parameters.Add("@urun_sil", SqlDbType.VarChar); urunSQLProcess.Parameters["@urun_sil"].Value = urun_sil;
                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar); urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;
                        urunSQLProcess.Parameters.Add("@firmalar", SqlDbType.VarChar); urunSQLProcess.Parameters["@firmalar"].Value = firmalar;
                        urunSQLProcess.Parameters.Add("@gelir_giderler", SqlDbType.VarChar); urunSQLProcess.Parameters["@gelir_giderler"].Value = gelir_giderler;
                        urunSQLProcess.Parameters.Add("@alis_faturasi", SqlDbType.VarChar); urunSQLProcess.Parameters["@alis_faturasi"].Value = alis_faturasi;
                        urunSQLProcess.Parameters.Add("@alis_faturasi_ekleme", SqlDbType.VarChar); urunSQLProcess.Parameters["@alis_faturasi_ekleme"].Value = alis_faturasi_ekleme;
                        urunSQLProcess.Parameters.Add("@satis_iskonto", SqlDbType.VarChar); urunSQLProcess.Parameters["@satis_iskonto"].Value = satis_iskonto;
                        urunSQLProcess.Parameters.Add("@maxDiscount", SqlDbType.VarChar); urunSQLProcess.Parameters["@maxDiscount"].Value = maxDiscount;
                        urunSQLProcess.Parameters.Add("@maxDiscountType", SqlDbType.VarChar); urunSQLProcess.Parameters["@maxDiscountType"].Value = maxDiscountType;
                        urunSQLProcess.Parameters.Add("@reportDaily", SqlDbType.VarChar); urunSQLProcess.Parameters["@reportDaily"].Value = reportDaily;
                        urunSQLProcess.Parameters.Add("@reportDate", SqlDbType.VarChar); urunSQLProcess.Parameters["@reportDate"].Value = reportDate;
                        urunSQLProcess.Parameters.Add("@reportProfit", SqlDbType.VarChar); urunSQLProcess.Parameters["@reportProfit"].Value = reportProfit;

                        // An error in any element throws and ends the step at that element.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // The percentage is the position in the array; for example, element 7
                            // of 20 gives 7*100/20 = 35.
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }

                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet personel yetki bilgisi sunucudan indirildi.", Color.Empty);

                    if (allFunction.checkConnectionStatus(con) == false)
                        con.Close();
                }

                // The cleanup is the same as in the other steps: a rejected or missing server
                // address leaves an empty path, and nothing is deleted.
                if (localFileAddress.Length == 0 && responseData != null)
                    if (responseData["status"].Value<bool>() == true)
                        localFileAddress = downloadedDataPath(responseData["fileAdress"].ToString());
                if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + localFileAddress) == true)
                    File.Delete(System.AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Upserts staff accounts into personeller, keyed by staffID plus staffPHash, the same pair
        /// the permission step uses.
        /// </summary>
        private async Task downloadStaffList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Personel bilgileri kontrol ediliyor...", Color.Empty);

            // Progress and the stamp time restart for this step, as in the other staff steps.
            progressBar1.Value = 0;
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;

            // This request asks for the staff account list.
            rfl.type = "staffList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);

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
                    // A local file replaces the server round trip, and its address is also the
                    // file deleted at the end.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>() == true)
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    // The element count is the denominator for the progress percentage.
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // con opens only on checkConnectionStatus returning true, as in the other
                    // steps.
                    if (allFunction.checkConnectionStatus(con) == true)
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet personel bilgisi " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);

                    foreach (var childData in responseChildrenData)
                    {
                        string personel_id = childData["staffID"].ToString();
                        string personel_adi = childData["staffName"].ToString();
                        string personel_kodu = childData["staffCode"].ToString();
                        // The plain password is not kept in the local database; only its hash is.
                        string personel_parola = "";
                        // On UPDATE, personel_parola is also overwritten with the empty string, so
                        // an earlier local value does not survive a download.
                        string personel_sifreli_parola = childData["staffHashPassword"].ToString();
                        string durum = childData["staffStatus"].ToString();
                        // staffDate and staffTime become the row's own tarih and saat, separate
                        // from the guncelleme stamp of this run.
                        string tarih = childData["staffDate"].ToString();
                        string saat = childData["staffTime"].ToString();
                        string islem_sifresi = childData["staffPHash"].ToString();

                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT personel_id FROM personeller WHERE personel_id=@personel_id AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@personel_id", personel_id);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");

                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        if (urunVarMi > 0)
                        {
                            // An update also rewrites durum, tarih and saat from the server, but
                            // it never changes the key pair.
                            urunSQLProcess = new SqlCommand("UPDATE personeller SET personel_adi=@personel_adi,personel_kodu=@personel_kodu,personel_parola=@personel_parola,personel_sifreli_parola=@personel_sifreli_parola,durum=@durum,tarih=@tarih,saat=@saat,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE personel_id=@personel_id AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            urunSQLProcess = new SqlCommand("INSERT INTO personeller (personel_id,personel_adi,personel_kodu,personel_parola,personel_sifreli_parola,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi) VALUES(@personel_id,@personel_adi,@personel_kodu,@personel_parola,@personel_sifreli_parola,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi)", con);
                        }

                        urunSQLProcess.Parameters.Add("@personel_id", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_id"].Value = personel_id;
                        urunSQLProcess.Parameters.Add("@personel_adi", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_adi"].Value = personel_adi;
                        urunSQLProcess.Parameters.Add("@personel_kodu", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_kodu"].Value = personel_kodu;
                        urunSQLProcess.Parameters.Add("@personel_parola", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_parola"].Value = personel_parola;
                        urunSQLProcess.Parameters.Add("@personel_sifreli_parola", SqlDbType.VarChar); urunSQLProcess.Parameters["@personel_sifreli_parola"].Value = personel_sifreli_parola;
                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.VarChar); urunSQLProcess.Parameters["@durum"].Value = durum;
                        // Unlike the other two steps, tarih, saat and the run stamps are typed
                        // Date and Time while still holding strings. Each value must be text that
                        // SqlClient can convert, otherwise ExecuteNonQuery throws for that
                        // element.
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.Date); urunSQLProcess.Parameters["@tarih"].Value = tarih;
                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.Time); urunSQLProcess.Parameters["@saat"].Value = saat;
                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.Date); urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.Time); urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;
                        urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar); urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;

                        // A conversion or SQL failure throws here and stops the loop at this
                        // element.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // For example, element 4 of 8 sets the bar to 4*100/8 = 50.
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }

                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet personel bilgisi sunucudan indirildi.", Color.Empty);

                    if (allFunction.checkConnectionStatus(con) == false)
                        con.Close();
                }

                // The cleanup follows the same rules as in the other steps.
                if (localFileAddress.Length == 0 && responseData != null)
                    if (responseData["status"].Value<bool>() == true)
                        localFileAddress = downloadedDataPath(responseData["fileAdress"].ToString());
                if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + localFileAddress) == true)
                    File.Delete(System.AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Maps a server file address to a path relative to the application folder under
        /// downloadedData, with the extension replaced by .txt. It returns an empty string when the
        /// resolved path falls outside that folder. For example, "a/b.json" gives
        /// "downloadedData/a/b.txt", while "../x.json" resolves to the application folder itself
        /// and gives "".
        /// </summary>
        private static string downloadedDataPath(string fileAdress)
        {
            string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            string relativePath = "downloadedData/" + Path.ChangeExtension(fileAdress, ".txt");
            // baseFolder is normalized to end in exactly one separator, so a sibling such as
            // downloadedDataX cannot pass the prefix test.
            string baseFolder = Path.GetFullPath(baseDirectory + "downloadedData/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(baseDirectory + relativePath);
            // The comparison ignores case. The relative form is returned rather than fullPath
            // because the callers prepend BaseDirectory themselves.
            return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) ? relativePath : "";
        }
    }
}
