using System;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Timers;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using wsSQLiteDB;
using BarcodeLib;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http;
using wsESC;
using wsPDF;
using wsDecimalDigit;
using System.Runtime.Serialization.Formatters;
using System.Windows;
using System.Drawing;
using Spire.Pdf;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        private async Task uploadRefundRequestList()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("İade talep bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            DataTable tbl = new DataTable();
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " talep_id,personel_id,urun_barkodu,adet,iade_aciklama,tarih,saat FROM iade_talepleri ORDER BY talep_id ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet ürün iade talep bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "refundRequestList";
                rfl.personel_idler = new string[toplamkayit];
                rfl.urun_barkodlari = new string[toplamkayit];
                rfl.adetler = new string[toplamkayit];
                rfl.iade_aciklamalari = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.urun_barkodlari[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.adetler[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.iade_aciklamalari[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(5).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(6).ToString());
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                if (await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath))
                {
                    urunSQLProcess = new SqlCommand("DELETE TOP (" + toplamkayit + ") FROM iade_talepleri WHERE talep_id IN (SELECT TOP " + toplamkayit + " talep_id  FROM iade_talepleri ORDER BY talep_id ASC)", con);
                    urunSQLProcess.ExecuteNonQuery();
                }
                entegrasyonDetayYaz(toplamkayit + " adet ürün iade talep bilgisi sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
        }

        private async Task importWaitingFiles()
        {
            string folderPath = "downloadedData";
            string[] files = Directory.GetFiles(folderPath, "*-*-*-*.txt");

            foreach (string filePath in files)
            {
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                string[] parts = fileName.Split('-');

                if (parts.Length >= 3)
                {
                    string id = parts[0];
                    string uniqueCode = parts[1];
                    string dataType = parts[2];
                    if (id.Equals(globalFirmaID))
                    {
                        try
                        {
                            if (dataType == "salesContentList")
                            {
                                await Task.Run(async () =>
                                {
                                    if (allFunction.checkConnectionStatus(con))
                                        await con.OpenAsync();
                                    string text = File.ReadAllText(filePath);
                                    JObject responseData = JObject.Parse(text);
                                    bool boolStatus = responseData["status"].Value<bool>();
                                    if (boolStatus)
                                    {
                                        guncelVeriVarmi = true;
                                        deleteBeforeData("satislar");
                                        JArray responseChildrenData = await allFunction.getDataFileFromDirectory(filePath);
                                        int guncellenecekVeriSayisi = responseChildrenData.Count();
                                        guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
                                        entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet satış bilgisi yerelden aktarılıyor.");
                                        int sira = 1;
                                        foreach (var childData in responseChildrenData)
                                        {
                                            updateRowData("satislar", childData, "fatura_tarihi");
                                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                                            sira++;
                                        }
                                        if (responseChildrenData.Count() > 0)
                                        {
                                            await kz();
                                            await lz();
                                        }
                                    }
                                    if (!allFunction.checkConnectionStatus(con))
                                        con.Close();
                                });

                            }
                            else if (dataType == "deletedList")
                            {
                                await Task.Run(async () =>
                                {
                                    await downloadDeleteProcess(filePath);
                                });
                            }
                            else if (dataType == "productList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürünler yerelden aktarılıyor.");
                                    await urunleri_al(filePath);
                                });
                            }
                            else if (dataType == "salesInfoList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Satış bilgileri yerelden aktarılıyor.");
                                    await satis_bilgilerini_al(filePath);
                                });
                            }
                            else if (dataType == "categoryList")
                            {
                                await Task.Run(async () =>
                                {
                                    await deleteBeforeData("kategoriler");
                                    entegrasyonDetayYaz("Kategoriler yerelden aktarılıyor.");
                                    await getData("categoryList-0", "kateg_id", "kategoriler", "INSERT INTO kategoriler (kategori,doviz_tipi,kategori_id,extra,extra_tablo,extra_tablo_id,haric_tutulacak_yazicilar,takip_ediliyor,fatura_ciktisi_al,paket_servis,olceklenebilir,yazdir,olcek_name) " + "VALUES (@kategori,@doviz_tipi,@kateg_id,@extra,@extra_tablo,@extra_tablo_id,@haric_tutulacak_yazicilar,@takip_ediliyor,@fatura_ciktisi_al,@paket_servis,@olceklenebilir,@yazdir,@olcek_name)", "categoryList", "category", new apiDataModel { kategori = "" }, filePath);
                                });
                            }
                            else if (dataType == "customerList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Müşteri bilgileri yerelden aktarılıyor.");
                                    await getData("customerList-0", "musteri_adi", "musteriler", "INSERT INTO musteriler (musteri_adi,personel_adi,tarih,saat,telefon,fatura_adresi,levha,adres,para,para_birimi,id,vergi_dairesi,vergi_numarasi,tc_kimlik,cari_kodu,fiyat_tipi) " + "VALUES (@musteri_adi,@personel_adi,@tarih,@saat,@telefon,@fatura_adresi,@levha,@adres,@para,@para_birimi,@id,@vergi_dairesi,@vergi_numarasi,@tc_kimlik,@cari_kodu,@fiyat_tipi)", "customerList", "customer", new apiDataModel { musteri_adi = "" }, filePath);
                                });
                            }
                            else if (dataType == "paymentList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ödemeler yerelden aktarılıyor.");
                                    await getData("paymentList-0", "odeme_id", "odemeler", "INSERT INTO odemeler (odeme_id,odemeyi_yapan,odenen_tutar,odenen_doviz,odenen_tarih,odenen_saat,musteri_firma,personel_id,firma_personel,odeme_tipi,odeme_turu,belge_no,kullanici_doviz_kuru,kullanici_doviz_cinsi) " + "VALUES (@odeme_id,@odemeyi_yapan,@odenen_tutar,@odenen_doviz,@odenen_tarih,@odenen_saat,@musteri_firma,@personel_id,@firma_personel,@odeme_tipi,@odeme_turu,@belge_no,@kullanici_doviz_kuru,@kullanici_doviz_cinsi)", "paymentList", "payment", new apiDataModel { odeme_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "receivablesList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Alacaklar yerelden aktarılıyor.");
                                    await getData("receivablesList-0", "alacak_id", "musteriler_alacak_odeme", "INSERT INTO musteriler_alacak_odeme (alacak_id,odemeyi_yapan,odenen_tutar,odenen_doviz,odenen_tarih,odenen_saat,musteri_firma,personel_id,firma_personel,odeme_tipi,kullanici_doviz_kuru,kullanici_doviz_cinsi) " + "VALUES (@alacak_id,@odemeyi_yapan,@odenen_tutar,@odenen_doviz,@odenen_tarih,@odenen_saat,@musteri_firma,@personel_id,@firma_personel,@odeme_tipi,@kullanici_doviz_kuru,@kullanici_doviz_cinsi)", "receivablesList", "receivables", new apiDataModel { alacak_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "userCurrencyList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Kullanıcı para birimi yerelden aktarılıyor.");
                                    await getData("userCurrencyList-0", "firma_id", "gunluk_kur_uye", "INSERT INTO gunluk_kur_uye (firma_id,kod,kullanici_tipi,kur) " + "VALUES (@firma_id,@kod,@kullanici_tipi,@kur)", "userCurrencyList", "userCurrency", new apiDataModel { kur = "" }, filePath);
                                });
                            }
                            else if (dataType == "expenseList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Giderler yerelden aktarılıyor.");
                                    await getData("expenseList-0", "gider_id", "giderler", "INSERT INTO giderler (gider_id,gider_adi,odenen_tutar,odenen_doviz,gider_nedeni,firma_personel,personel_ulasiyor_mu,para_birimi,personel_id,urun_barkodu,odeme_tipi,odeme_turu,tarih,saat,kullanici_doviz_kuru,kullanici_doviz_cinsi) " + "VALUES (@gider_id,@gider_adi,@odenen_tutar,@odenen_doviz,@gider_nedeni,@firma_personel,@personel_ulasiyor_mu,@para_birimi,@personel_id,@urun_barkodu,@odeme_tipi,@odeme_turu,@tarih,@saat,@kullanici_doviz_kuru,@kullanici_doviz_cinsi)", "expenseList", "expense", new apiDataModel { gider_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "paymentDebtList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Borçlar yerelden aktarılıyor.");
                                    await getData("paymentDebtList-0", "borc_id", "firmalar_borc_odeme", "INSERT INTO firmalar_borc_odeme (borc_id,odemeyi_yapan,odenen_tutar,odenen_doviz,odenen_tarih,odenen_saat,musteri_firma,personel_id,firma_personel,odeme_tipi,kullanici_doviz_kuru,kullanici_doviz_cinsi) " + "VALUES (@borc_id,@odemeyi_yapan,@odenen_tutar,@odenen_doviz,@odenen_tarih,@odenen_saat,@musteri_firma,@personel_id,@firma_personel,@odeme_tipi,@kullanici_doviz_kuru,@kullanici_doviz_cinsi)", "paymentDebtList", "paymentDebt", new apiDataModel { borc_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "firmList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Firma bilgileri yerelden aktarılıyor.");
                                    await getData("firmList-0", "firma_adi", "firmalar", "INSERT INTO firmalar (firma_adi,firma_telefon,firma_tarih,firma_saat,firma_para,firma_para_birimi,firma_fatura_adresi,firma_levha,firma_adres,firma_user_id,firma_vergi_dairesi,firma_vergi_numarasi,firma_tc_kimlik,firma_cari_kodu) " + "VALUES (@firma_adi,@firma_telefon,@firma_tarih,@firma_saat,@firma_para,@firma_para_birimi,@firma_fatura_adresi,@firma_levha,@firma_adres,@firma_user_id,@firma_vergi_dairesi,@firma_vergi_numarasi,@firma_tc_kimlik,@firma_cari_kodu)", "firmList", "firm", new apiDataModel { firma_adi = "" }, filePath);
                                });
                            }
                            else if (dataType == "incomeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Gelirler yerelden aktarılıyor.");
                                    await getData("incomeList-0", "gelir_id", "gelirler", "INSERT INTO gelirler (gelir_id,gelir_adi,gelir,gelir_doviz,gelir_nedeni,personel_adi,personel_ulasiyor_mu,para_birimi,gelir_turu,tarih,saat,personel_id,kullanici_doviz_kuru,kullanici_doviz_cinsi) " + "VALUES (@gelir_id,@gelir_adi,@gelir,@gelir_doviz,@gelir_nedeni,@personel_adi,@personel_ulasiyor_mu,@para_birimi,@gelir_turu,@tarih,@saat,@personel_id,@kullanici_doviz_kuru,@kullanici_doviz_cinsi)", "incomeList", "income", new apiDataModel { gelir_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "inExTypeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Gelir gider tipleri yerelden aktarılıyor.");
                                    await getData("inExTypeList-0", "type_id", "inex_types", "INSERT INTO inex_types (type_id,type_name,type_status,type_for_who,description,status_expiration_date) " + "VALUES (@type_id,@type_name,@type_status,@type_for_who,@description,@status_expiration_date)", "inExTypeList", "inExType", new apiDataModel { type_name = "" }, filePath);
                                });
                            }
                            else if (dataType == "invoiceInfoList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Fatura bilgileri yerelden aktarılıyor.");
                                    await getData("invoiceInfoList-0", "id", "alis_faturalari_bilgiler", "INSERT INTO alis_faturalari_bilgiler (id,fatura_no,aciklama,urun_adedi,tarih,saat,tedarikci,depo,alis_tutari,alis_doviz_tipi,masraf1,masraf2,masraf3,masraf4,odenen_tutar,odenen_para_birimi,personel_id,islem_bilgisi,kullanici_doviz_kuru,kullanici_doviz_cinsi,teklif_no,irsaliye_no) " + "VALUES (@id,@fatura_no,@aciklama,@urun_adedi,@tarih,@saat,@tedarikci,@depo,@alis_tutari,@alis_doviz_tipi,@masraf1,@masraf2,@masraf3,@masraf4,@odenen_tutar,@odenen_para_birimi,@personel_id,@islem_bilgisi,@kullanici_doviz_kuru,@kullanici_doviz_cinsi,@teklif_no,@irsaliye_no)", "invoiceInfoList", "invoiceInfo", new apiDataModel { id = "" }, filePath);
                                });
                            }
                            else if (dataType == "invoiceProductsList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Fatura ürünleri yerelden aktarılıyor.");
                                    await getData("invoiceProductsList-0", "id", "alis_faturalari_urunler", "INSERT INTO alis_faturalari_urunler (id,urun_barkodu,birim_fiyat,alis_tutari,alis_doviz_tipi,urun_adedi,depo,tarih,saat,tedarikci,fatura_no) " + "VALUES (@id,@urun_barkodu,@birim_fiyat,@alis_tutari,@alis_doviz_tipi,@urun_adedi,@depo,@tarih,@saat,@tedarikci,@fatura_no)", "invoiceProductsList", "invoiceProducts", new apiDataModel { id = "" }, filePath);
                                });
                            }
                            else if (dataType == "invoiceRefundProductsList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Fatura iade ürünleri yerelden aktarılıyor.");
                                    await getData("invoiceRefundProductsList-0", "id", "alis_faturalari_iade", "INSERT INTO alis_faturalari_iade (id,fatura_no,iade_nedeni,iade_edilen_urun_barkodu,tarih,saat) " + "VALUES (@id,@fatura_no,@iade_nedeni,@iade_edilen_urun_barkodu,@tarih,@saat)", "invoiceRefundProductsList", "invoiceRefundProducts", new apiDataModel { id = "" }, filePath);
                                });
                            }
                            else if (dataType == "paymentTypeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ödeme tipleri yerelden aktarılıyor.");
                                    await odeme_tipi_guncelle_url("paymentTypeList-0", filePath);
                                });
                            }
                            else if (dataType == "productTreeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürün ağacı bilgileri yerelden aktarılıyor.");
                                    await urun_agaci_guncelle_url("productTreeList-0", filePath);
                                });
                            }
                            else if (dataType == "productVariantList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürün varyant bilgileri yerelden aktarılıyor.");
                                    await urun_varyant_bilgisi_guncelle_url("productVariantList-0", filePath);
                                });
                            }
                            else if (dataType == "salesOtherList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Satış diğer bilgiler yerelden aktarılıyor.");
                                    await getData("salesOtherList-0", "id", "satislar_bilgi_diger", "INSERT INTO satislar_bilgi_diger (id,fatura_no,bilgi_1,bilgi_2,bilgi_3,bilgi_4,bilgi_5,bilgi_6,bilgi_7,bilgi_8,aktif) " + "VALUES (@id,@fatura_no,@bilgi_1,@bilgi_2,@bilgi_3,@bilgi_4,@bilgi_5,@bilgi_6,@bilgi_7,@bilgi_8,@aktif)", "salesOtherList", "salesOther", new apiDataModel { id = "" }, filePath);
                                });

                            }
                            else if (dataType == "staffList") {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Personeller yerelden aktarılıyor.");
                                    await getData("staffList-0", "personel_id", "personeller", "INSERT INTO personeller (sifre,kullanici_adi,calisma_gunu,vardiya_saati,el_terminali_erisimi,personel_id,ad_soyad) VALUES (@sifre,@kullanici_adi,@calisma_gunu,@vardiya_saati,@el_terminali_erisimi,@personel_id,@ad_soyad)", "staffList", "staffAll", new apiDataModel { personel_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "staffAuthList") {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Personel yetkileri yerelden aktarılıyor.");
                                    await getData("staffAuthList-0", "personel_id", "personel_yetkileri", "INSERT INTO personel_yetkileri (personel_id,personel_yetki_id) " + "VALUES (@personel_id,@personel_yetki_id)", "staffAuthList", "auth", new apiDataModel { personel_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "staffInformationList") {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Personel bilgileri yerelden aktarılıyor.");
                                    await getData("staffInformationList-0", "personel_id", "personel_kisisel_bilgiler", "INSERT INTO personel_kisisel_bilgiler (personel_kisisel_bilgi_id,personel_id,para_birimi,ad_soyad,mesai_ucreti,unvani,baslangic_tarihi,bitis_tarihi,min,max) " + "VALUES (@personel_kisisel_bilgi_id,@personel_id,@para_birimi,@ad_soyad,@mesai_ucreti,@unvani,@baslangic_tarihi,@bitis_tarihi,@min,@max)", "staffInformationList", "staffInformation", new apiDataModel { personel_id = "" }, filePath);
                                });
                            }
                            else if (dataType == "variantList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürün varyantları yerelden aktarılıyor.");
                                    await getData("variantList-0", "barkod", "urun_varyantlari", "INSERT INTO urun_varyantlari (barkod,referans_barkod,varyant_kodu,varyant_adi,birim_baslangic_miktari,birim_adi,birim_carpani,birim_alis_fiyati,birim_alis_paralitesi,birim_alis_kdv,birim_alis_fiyati_en,birim_alis_fiyati_boy,birim_alis_fiyati_yukseklik,birim_alis_fiyati_desi,birim_satis_fiyati_otomatik_guncellenir,birim_satis_fiyati,birim_satis_paralitesi,birim_satis_kdv,birim_satis_fiyati_en,birim_satis_fiyati_boy,birim_satis_fiyati_yukseklik,birim_satis_fiyati_desi,id,kayit_tarihi,kayit_saati,katsayi,aktif) " + "VALUES (@barkod,@referans_barkod,@varyant_kodu,@varyant_adi,@birim_baslangic_miktari,@birim_adi,@birim_carpani,@birim_alis_fiyati,@birim_alis_paralitesi,@birim_alis_kdv,@birim_alis_fiyati_en,@birim_alis_fiyati_boy,@birim_alis_fiyati_yukseklik,@birim_alis_fiyati_desi,@birim_satis_fiyati_otomatik_guncellenir,@birim_satis_fiyati,@birim_satis_paralitesi,@birim_satis_kdv,@birim_satis_fiyati_en,@birim_satis_fiyati_boy,@birim_satis_fiyati_yukseklik,@birim_satis_fiyati_desi,@id,@kayit_tarihi,@kayit_saati,@katsayi,@aktif)", "variantList", "variating", new apiDataModel { barkod = "" }, filePath);
                                });
                            }

                        }
                        catch (Exception ex)
                        {
                            allFunction.hatayiLogla(ex);
                            hataDurumu = true;
                            richTextBox1.ForeColor = System.Drawing.Color.Red;
                            richTextBox1.Text = ex.Message + ". Entegrasyon otomatik olarak tekrar denenecek. [Code Ax001]";
                            if (!allFunction.checkConnectionStatus(con))
                                con.Close();
                            timer1.Stop();
                            countdownTimer.Stop();
                            timer1.Interval = notConnectionTimer;
                            timer1.Start();
                            countdownTimer.Start();
                            remainingTime = timer1.Interval / 1000; // kalan süreyi saniye cinsine çevirdik.
                            string directoryPath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/";
                            string[] filesOld = Directory.GetFiles(directoryPath);
                            foreach (var file in filesOld)
                            {
                                File.Delete(file);
                            }
                        }
                    }
                }
            }
        }

        private async Task downloadDeleteProcess(string localFileAddress = "")
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            label35.Text = "Entegrasyon işlemi başladı...";
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "deletedList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php");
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
                    int sira = 1;
                    string simdiTarih = allFunction.getNowDate();
                    string simdiSaat = allFunction.getNowTime();
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet silme bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (var childData in responseChildrenData)
                    {
                        string islem_id = childData["processID"].ToString();

                        string islem_turu = childData["processType"].ToString();
                        string icerik_1 = childData["content1"].ToString();
                        string icerik_2 = childData["content2"].ToString();
                        string icerik_3 = childData["content3"].ToString();
                        string icerik_4 = childData["content4"].ToString();
                        string icerik_5 = childData["content5"].ToString();

                        bool isOK = false;
                        if (islem_turu == "urunler")
                        {
                            urunSQLProcess = new SqlCommand("DELETE FROM urunler WHERE urun_barkodu=@icerik_1", con);
                            urunSQLProcess.Parameters.Add("@icerik_1", SqlDbType.VarChar);
                            urunSQLProcess.Parameters["@icerik_1"].Value = icerik_1;
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "musteriler")
                        {
                            urunSQLProcess = new SqlCommand("DELETE FROM musteriler WHERE musteri_adi=@icerik_1", con);
                            urunSQLProcess.Parameters.Add("@icerik_1", SqlDbType.VarChar);
                            urunSQLProcess.Parameters["@icerik_1"].Value = icerik_1;
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "allData")//Bütün bilgiler silinecek
                        {
                            urunSQLProcess = new SqlCommand("DELETE FROM firmalar", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM firmalar_borc_odeme", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM gelirler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM giderler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM musteriler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM musteriler_alacak_odeme", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM odemeler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM personel_yetkileri", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM personeller", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM satislar", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM satislar_bilgi", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM satislar_bilgi_diger", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urunler ", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM alis_faturalari_bilgiler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM alis_faturalari_urunler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM alis_faturalari_iade", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM kategoriler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM silme_islemleri", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM personel_kisisel_bilgiler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM okutulan_urunler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM iade_talepleri", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_varyantlari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_agaclari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM gunluk_kur_uye", con);
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "allProduct")//sadece ürünler silinecek
                        {
                            urunSQLProcess = new SqlCommand("DELETE FROM urunler ", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM okutulan_urunler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_varyantlari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_agaclari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_varyant_bilgisi", con);
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "runSQL")
                        {
                            if (icerik_1.Length > 0)
                            {
                                Console.WriteLine("icerik_1 : " + icerik_1);
                                urunSQLProcess = new SqlCommand(icerik_1, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_2.Length > 0)
                            {
                                Console.WriteLine("icerik_2 : " + icerik_2);
                                urunSQLProcess = new SqlCommand(icerik_2, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_3.Length > 0)
                            {
                                Console.WriteLine("icerik_3 : " + icerik_3);
                                urunSQLProcess = new SqlCommand(icerik_3, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_4.Length > 0)
                            {
                                Console.WriteLine("icerik_4 : " + icerik_4);
                                urunSQLProcess = new SqlCommand(icerik_4, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_5.Length > 0)
                            {
                                Console.WriteLine("icerik_5 : " + icerik_5);
                                urunSQLProcess = new SqlCommand(icerik_5, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            isOK = true;
                        }
                        if (isOK)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            progressBar1.Value = sira * 100 / guncellenecekVeriSayisi;
                            sira++;
                        }
                    }
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                    await Task.Run(() => kw());
                }
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        private async Task uploadLogFile()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Log dosyası kontrol ediliyor.");
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            string logFileAddress = "logGaldaRex.txt";
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + logFileAddress))
            {
                entegrasyonDetayYaz("Log dosyası sunucuya aktarılıyor.");
                string fileContent = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + logFileAddress);
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "logFile";
                rfl.fileContent = fileContent;
                string txtFileAddress = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-logFile-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-logFile-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                await allFunction.JsonToTextFileAsync(requestJSON, txtFileAddress, zipFilePath);
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + logFileAddress);
                entegrasyonDetayYaz("Log dosyası aktarıldı.");
            }
        }

        private async Task uploadDeleteProcess()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Silinen ürünler bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            DataTable tbl = new DataTable();
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " islem_id,islem_turu,icerik_1,icerik_2,icerik_3,icerik_4,icerik_5 FROM silme_islemleri ORDER BY islem_id ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet ürün silme işlemi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "deletedList";
                rfl.icerik_1ler = new string[toplamkayit];
                rfl.icerik_2ler = new string[toplamkayit];
                rfl.icerik_3ler = new string[toplamkayit];
                rfl.icerik_4ler = new string[toplamkayit];
                rfl.icerik_5ler = new string[toplamkayit];
                rfl.islem_turleri = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.islem_turleri[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.icerik_1ler[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.icerik_2ler[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.icerik_3ler[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.icerik_4ler[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.icerik_5ler[i] = kayit.ItemArray.GetValue(6).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                if (await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath))
                {
                    urunSQLProcess = new SqlCommand("DELETE TOP (" + toplamkayit + ") FROM silme_islemleri WHERE islem_id IN (SELECT TOP " + toplamkayit + " islem_id FROM silme_islemleri ORDER BY islem_id ASC)", con);
                    urunSQLProcess.ExecuteNonQuery();
                }
                entegrasyonDetayYaz(toplamkayit + " adet ürün silme işlemi sunucuya aktarıldı.");

            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
            if (toplamkayit > 0)
            {
                await Task.Run(() => kx());
            }
        }
    }
}
