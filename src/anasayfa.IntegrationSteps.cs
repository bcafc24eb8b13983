/*
 * Gives each startup, download and upload step of the form its own parameterless async method, all
 * with the same Task-returning shape, and declares the nested string-only record classes used with
 * that data. Most wrappers forward to a method of this same form: download methods get an empty
 * string, and upload methods get no argument. Two wrappers go through the allFunction and
 * dataService members instead. Nothing here catches errors or chains one step to the next, so the
 * order of steps and the handling of a failed step are left to whoever awaits these wrappers.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Management;
using System.Net.Http;
using System.IO.Compression;
using System.Security.Cryptography;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Unlike most wrappers, this step is reached through the allFunction member rather than a
        /// method of this form, so what it does depends entirely on that object's generateSerial.
        /// </summary>
        private async Task runGenerateSerial()
        {
            await allFunction.generateSerial();
        }

        /// <summary>
        /// Because the wrapper awaits rather than returning the inner task, it completes only after
        /// downloadRequiredFiles finishes, and an exception thrown inside that call is rethrown
        /// here when the wrapper is awaited.
        /// </summary>
        private async Task runDownloadRequiredFiles() // Yeni Güncelleme
        {
            await downloadRequiredFiles();
        }

        /// <summary>
        /// Takes no argument, unlike the list downloads further down, so which waiting items are
        /// imported is decided entirely inside importWaitingFiles.
        /// </summary>
        private async Task runImportWaitingFiles() // Bekleyen İşlemler
        {
            await importWaitingFiles();
        }

        private async Task runGetBanner() // Banner Kontrol Et
        {
            await getBanner();
        }

        /// <summary>
        /// checkAppOptions and getUserInformation are plain forwards; if one must run before the
        /// other, that order comes from the caller awaiting them in sequence, since neither wrapper
        /// starts or waits for the other.
        /// </summary>
        private async Task runCheckAppOptions() // Uygulama Bilgileri
        {
            await checkAppOptions();
        }

        private async Task runGetUserInformation() // Kullanıcı Bilgisi
        {
            await getUserInformation();
        }

        /// <summary>
        /// The download wrappers from here on each pass an empty string as their only argument, and
        /// every one passes the same literal, so they differ only in which method they call.
        /// </summary>
        private async Task runDownloadIntegrationList() // Entegrasyon Listesi
        {
            await downloadIntegrationList("");
        }

        /// <summary>
        /// downloadDeleteProcess is called here and again by runDownloadDeleteProcessAgain with the
        /// same empty argument, so a caller that runs both wrappers invokes the same download
        /// twice.
        /// </summary>
        private async Task runDownloadDeleteProcess() // Silme Listesi
        {
            await downloadDeleteProcess("");
        }

        private async Task runDownloadProductList() // Ürün Listesi
        {
            await downloadProductList("");
        }

        private async Task runDownloadProductTreeList() // Ürün Özellikleri
        {
            await downloadProductTreeList("");
        }

        /// <summary>
        /// This calls a different method from runDownloadVariantList further down, so awaiting one
        /// of the two variant-related downloads does not run the other.
        /// </summary>
        private async Task runDownloadProductVariantList() // Ürün Varyant Listesi
        {
            await downloadProductVariantList("");
        }

        private async Task runDownloadPaymentTypeList() // Ödeme Tipi
        {
            await downloadPaymentTypeList("");
        }

        private async Task runDownloadCategories() // Kategoriler
        {
            await downloadCategories("");
        }

        private async Task runDownloadCustomerList() // Müşteri
        {
            await downloadCustomerList("");
        }

        private async Task runDownloadPaymentList() // Para Ödeme
        {
            await downloadPaymentList("");
        }

        private async Task runDownloadReceivablesList() // Para Alma
        {
            await downloadReceivablesList("");
        }

        private async Task runDownloadFirmList() // Firmalar
        {
            await downloadFirmList("");
        }

        private async Task runDownloadPaymentDebtList() // Firma Para Ödeme
        {
            await downloadPaymentDebtList("");
        }

        private async Task runDownloadExpenseList() // Gider
        {
            await downloadExpenseList("");
        }

        private async Task runDownloadIncomeList() // Gelir
        {
            await downloadIncomeList("");
        }

        private async Task runDownloadInExTypeList() // Gelir Gider Tipi
        {
            await downloadInExTypeList("");
        }

        private async Task runDownloadStaffList() // Pesonel
        {
            await downloadStaffList("");
        }

        private async Task runDownloadStaffAuthList() // Personel Yetki
        {
            await downloadStaffAuthList("");
        }

        private async Task runDownloadStaffInformationList() // Personel Özlük
        {
            await downloadStaffInformationList("");
        }

        private async Task runDownloadVariantList() // Varyant
        {
            await downloadVariantList("");
        }

        /// <summary>
        /// runDownloadDailyCurrency near the end calls a separate method with no argument, while
        /// this one passes the empty string like the other list downloads.
        /// </summary>
        private async Task runDownloadUserCurrencyList() // Doviz Kur Bilgileri
        {
            await downloadUserCurrencyList("");
        }

        private async Task runDownloadSalesInfoList() // Satışlar Bilgi
        {
            await downloadSalesInfoList("");
        }

        private async Task runDownloadSalesContentList() // Satışlar İçerik
        {
            await downloadSalesContentList("");
        }

        private async Task runDownloadSalesOtherList() // Satışlar Diger
        {
            await downloadSalesOtherList("");
        }

        /// <summary>
        /// The invoice info, invoice product and refund product downloads are three independent
        /// calls; nothing here makes the product lists wait for the info list except the order in
        /// which a caller awaits them.
        /// </summary>
        private async Task runDownloadInvoiceInfoList() // Fatura Bilgi
        {
            await downloadInvoiceInfoList("");
        }

        private async Task runDownloadInvoiceProductsList() // Fatura Ürün Listesi
        {
            await downloadInvoiceProductsList("");
        }

        private async Task runDownloadInvoiceRefundProductsList() // İade Ürün Listesi
        {
            await downloadInvoiceRefundProductsList("");
        }

        /// <summary>
        /// The one upload that goes through dataService instead of this form, and the only wrapper
        /// that passes two arguments: an empty string first and the form's dataCount member second,
        /// read when this wrapper runs.
        /// </summary>
        private async Task runUploadSalesInfoList()
        {
            await dataService.uploadSalesInfoList("", dataCount);
        }

        /// <summary>
        /// Upload wrappers from here take no arguments, so the data each one sends is whatever its
        /// underlying method of this form reads on its own.
        /// </summary>
        private async Task runUploadCategories() // Kategoriler
        {
            await uploadCategories();
        }

        private async Task runUploadCustomerList() // Müşteri
        {
            await uploadCustomerList();
        }

        private async Task runUploadPaymentList() // Para Ödeme
        {
            await uploadPaymentList();
        }

        private async Task runUploadReceivablesList() // Para Alma
        {
            await uploadReceivablesList();
        }

        private async Task runUploadUserCurrencyList() // Doviz Kur Bilgileri
        {
            await uploadUserCurrencyList();
        }

        private async Task runUploadExpenseList() // Gider
        {
            await uploadExpenseList();
        }

        private async Task runUploadPaymentDebtList() // Firma Para Ödeme
        {
            await uploadPaymentDebtList();
        }

        private async Task runUploadFirmList() // Firmalar
        {
            await uploadFirmList();
        }

        private async Task runUploadIncomeList() // Gelir
        {
            await uploadIncomeList();
        }

        private async Task runUploadInvoiceInfoList() // Fatura Bilgi
        {
            await uploadInvoiceInfoList();
        }

        private async Task runUploadInvoiceProductsList() // Fatura Ürün Listesi
        {
            await uploadInvoiceProductsList();
        }

        private async Task runUploadInvoiceRefundProductsList() // İade Ürün Listesi
        {
            await uploadInvoiceRefundProductsList();
        }

        private async Task runUploadPaymentTypeList() // Ödeme Tipi
        {
            await uploadPaymentTypeList();
        }

        private async Task runUploadProductList() // Ürün Listesi
        {
            await uploadProductList();
        }

        private async Task runUploadStaffList() // Pesonel
        {
            await uploadStaffList();
        }

        private async Task runUploadStaffAuthList() // Personel Yetki
        {
            await uploadStaffAuthList();
        }

        private async Task runUploadStaffInformationList() // Personel Özlük
        {
            await uploadStaffInformationList();
        }

        /// <summary>
        /// This and the following uploads down to runUploadUserInformation have no matching
        /// download wrapper among the steps here, so their data only goes one way through these
        /// wrappers.
        /// </summary>
        private async Task runUploadScannedProductList() // Okutulan Ürünler Listesi
        {
            await uploadScannedProductList();
        }

        private async Task runUploadRefundRequestList() // İade Talepleri Listesi
        {
            await uploadRefundRequestList();
        }

        private async Task runUploadMotionList() // Motion Listesi
        {
            await uploadMotionList();
        }

        private async Task runUploadStaffSessionList() // PC Oturum Listesi
        {
            await uploadStaffSessionList();
        }

        private async Task runUploadDeleteProcess() // Silme Listesi
        {
            await uploadDeleteProcess();
        }

        /// <summary>
        /// Like every wrapper here, a failure inside uploadLogFile is not caught, so an error while
        /// sending the log surfaces to the caller awaiting this step.
        /// </summary>
        private async Task runUploadLogFile() // Hata Logları Listesi
        {
            await uploadLogFile();
        }

        private async Task runUploadShelfInformation() // Raf Bilgileri
        {
            await uploadShelfInformation();
        }

        private async Task runUploadUserInformation() // Kullanıcı Bilgileri
        {
            await uploadUserInformation();
        }

        /// <summary>
        /// Called with no argument, unlike the other downloads, and separate from
        /// runDownloadUserCurrencyList, which calls a different method.
        /// </summary>
        private async Task runDownloadDailyCurrency() // Günlük Kurlar
        {
            await downloadDailyCurrency();
        }

        /// <summary>
        /// Makes exactly the same call as runDownloadDeleteProcess, so running both performs the
        /// deletion-list download twice with the same empty argument.
        /// </summary>
        private async Task runDownloadDeleteProcessAgain()
        {
            await downloadDeleteProcess("");
        }

        /// <summary>
        /// Makes the same call as runUploadDeleteProcess; a caller that runs this pair after the
        /// other steps downloads and uploads the deletion list a second time.
        /// </summary>
        private async Task runUploadDeleteProcessAgain()
        {
            await uploadDeleteProcess();
        }

        /// <summary>
        /// Nested with no access modifier, so it is private to anasayfa and usable from any part of
        /// this partial class but not from outside it. Every property is a string, so tarih and
        /// saat stay two separate text values and are not combined into a DateTime here.
        /// </summary>
        class satislar_bilgi
        {
            /// <summary>
            /// satis_kodu is the only property present in all three of satislar_bilgi,
            /// satislar_icerik and satisBilgilerDiger, so it is the value that can tie a row of one
            /// to rows of the others.
            /// </summary>
            public string satis_kodu { get; set; }
            public string adres_kefil { get; set; }
            public string telefon { get; set; }
            public string odeme_tipi { get; set; }
            public string personel_id { get; set; }
            public string uygulama { get; set; }
            public string tarih { get; set; }
            public string saat { get; set; }
            public string musteri_adi { get; set; }
            /// <summary>
            /// durum is free text like everything else here; no set of allowed values is enforced
            /// by the class.
            /// </summary>
            public string durum { get; set; }
        }

        /// <summary>
        /// adet, birim_alis, birim_fiyat and toplam_tutar are all strings, so nothing here checks
        /// that the total matches quantity times unit price; for example adet "2", birim_fiyat "5"
        /// and toplam_tutar "11" are accepted as they are.
        /// </summary>
        class satislar_icerik
        {
            /// <summary>
            /// Carries satis_sifresi alongside satis_kodu; the class neither requires either one to
            /// be set nor relates the two values.
            /// </summary>
            public string satis_sifresi { get; set; }
            public string satis_kodu { get; set; }
            public string urun_barkodu { get; set; }
            public string adet { get; set; }
            public string birim_alis { get; set; }
            public string birim_fiyat { get; set; }
            public string toplam_tutar { get; set; }
            public string durum { get; set; }
        }

        /// <summary>
        /// Holds kate_id_uni and ust_kategori_id as plain strings with no link enforced between
        /// them, so any pairing of ids, including an empty or repeated one, passes through
        /// unchanged and is left to the code that reads it.
        /// </summary>
        class kategorilerEnt
        {
            public string kate_id_uni { get; set; }
            public string ust_kategori_id { get; set; }
            public string kategori_adi { get; set; }
            /// <summary>
            /// satis_sayfasi is text here even if it holds a number, so any ordering of it would be
            /// by string, where "10" sorts before "9".
            /// </summary>
            public string satis_sayfasi { get; set; }
            public string tarih { get; set; }
            public string saat { get; set; }
            public string durum { get; set; }
        }

        /// <summary>
        /// Only two string properties, so the discount value arrives as text and is neither parsed
        /// nor range-checked here.
        /// </summary>
        class satisBilgilerDiger
        {
            public string iskonto_degeri { get; set; }
            public string satis_kodu { get; set; }
        }

        /// <summary>
        /// urunVaryantlari shares alt_varyant_token, durum and islem_sifresi with
        /// urunVaryantBilgisi below, so alt_varyant_token is the field that can connect a variant
        /// row to the barcode rows of that class.
        /// </summary>
        class urunVaryantlari
        {
            public string varyant_adi { get; set; }
            public string varyant_degeri { get; set; }
            public string varyant_token { get; set; }
            public string alt_varyant_token { get; set; }
            public string durum { get; set; }
            public string islem_sifresi { get; set; }
        }

        /// <summary>
        /// Pairs a urun_barkodu with an alt_varyant_token; nothing here stops the same barcode and
        /// token pair from appearing in more than one instance.
        /// </summary>
        class urunVaryantBilgisi
        {
            public string urun_barkodu { get; set; }
            public string alt_varyant_token { get; set; }
            public string durum { get; set; }
            public string islem_sifresi { get; set; }
        }

        /// <summary>
        /// Marked private explicitly, which matches the default the classes above already get.
        /// Single values come first and string arrays follow, with para_birimi as the one scalar
        /// placed among the arrays. Under Newtonsoft.Json default settings, properties left null
        /// are still written as null rather than omitted, so a request that sets only a few fields
        /// still carries every name.
        /// </summary>
        private class requestForList
        {
            public string islem_sifresi { get; set; }
            public string firma_id { get; set; }
            /// <summary>
            /// type and type2 are untyped strings, so any meaning attached to their values lives in
            /// the code that fills or reads them.
            /// </summary>
            public string type { get; set; }
            public string type2 { get; set; }
            public string tarih { get; set; }
            public string saat { get; set; }
            public string durum { get; set; }
            public string urun_adi { get; set; }
            public string urun_barkodu { get; set; }
            public string fiyat { get; set; }
            public string birim_alis { get; set; }
            public string adet { get; set; }
            public string satis_sayfa { get; set; }
            public string kategori_id { get; set; }
            public string kdv { get; set; }
            public string birim_id { get; set; }
            public string mensei { get; set; }
            public string fiyat_degisim_tarihi { get; set; }
            public string fiyat_2 { get; set; }
            public string satis_sayfa_sira { get; set; }
            public string stok_kodu { get; set; }
            public string urun_aciklama { get; set; }
            public string personel_id { get; set; }
            public string personel_adi { get; set; }
            public string personel_kodu { get; set; }
            public string personel_parola { get; set; }
            public string personel_sifreli_parola { get; set; }
            public string musteri_adi { get; set; }
            public string tutar { get; set; }
            public string odeme_tipi { get; set; }
            public string odeme_notu { get; set; }
            public string satis_kodu { get; set; }
            public string adres_kefil { get; set; }
            public string telefon { get; set; }
            public string uygulama { get; set; }
            public string satis_sifresi { get; set; }
            public string birim_fiyat { get; set; }
            public string toplam_tutar { get; set; }
            public string gelir_adi { get; set; }
            public string gider_adi { get; set; }
            public string musteri { get; set; }
            public string urun_ekle_guncelle { get; set; }
            public string urun_sil { get; set; }
            public string firmalar { get; set; }
            public string gelir_giderler { get; set; }
            public string alis_faturasi { get; set; }
            public string alis_faturasi_ekleme { get; set; }
            public string tur { get; set; }
            public string alacak_notu { get; set; }
            public string firmalar_id { get; set; }
            public string bilgi { get; set; }
            public string firma_adi { get; set; }
            public string ad { get; set; }
            public string soyad { get; set; }
            public string firma { get; set; }
            public string sehir { get; set; }
            public string parola { get; set; }
            public string sifreli_parola { get; set; }
            public string tam_ad { get; set; }
            public string adres { get; set; }
            public string ilce { get; set; }
            public string terazi_baslangic { get; set; }
            public string terazi_sonraki { get; set; }
            public string fis_boyut { get; set; }
            public string fiste_kdv { get; set; }
            public string oto_urun_ekleme { get; set; }
            public string fis_aciklama { get; set; }
            public string firma_logo { get; set; }
            public string doviz_kur { get; set; }
            public string appKey { get; set; }
            public string version { get; set; }
            public string stok_durum { get; set; }
            public string fatura_no { get; set; }
            public string fatura_tarih { get; set; }
            public string irsaliye_no { get; set; }
            public string belge_no { get; set; }
            public string sevk_tarihi { get; set; }
            public string fatura_notu { get; set; }
            public string birim_fiyati { get; set; }
            public string iskonto { get; set; }
            public string iskonto_2 { get; set; }
            public string iskonto_3 { get; set; }
            public string iskonto_4 { get; set; }
            public string iskonto_5 { get; set; }
            public string kdvsiz_tutar { get; set; }
            public string kdvli_tutar { get; set; }
            /// <summary>
            /// islem_sifresi_tekil is a separate property from islem_sifresi, and its array form
            /// islem_sifresi_tekiller is declared separately from islem_sifreleri, so setting one
            /// never fills the other.
            /// </summary>
            public string islem_sifresi_tekil { get; set; }
            public string yetkili_adi { get; set; }
            public string sabit_tel { get; set; }
            public string cep_tel { get; set; }
            public string liste_1 { get; set; }
            public string liste_2 { get; set; }
            public string liste_3 { get; set; }
            public string liste_4 { get; set; }
            public string musteri_notu { get; set; }
            public string musteri_limit { get; set; }
            /// <summary>
            /// A single string, so file content has to be turned into text before it is stored
            /// here; the class itself does no encoding or compression.
            /// </summary>
            public string fileContent { get; set; }
            /// <summary>
            /// From here most properties are string arrays, and nothing ties their lengths
            /// together. For example, a sender that puts three entries in urun_barkodlari and two
            /// in fiyatlar builds a request whose third barcode has no price at index 2.
            /// </summary>
            public string[] urun_barkodlari { get; set; }
            public string[] satis_kodlari { get; set; }
            public string[] satis_sifreleri { get; set; }
            public string[] islem_sifreleri { get; set; }
            public string[] fatura_nolari { get; set; }
            public string[] firma_idler { get; set; }
            public string[] appKeyler { get; set; }
            public string[] versionlar { get; set; }
            public string[] urun_adlari { get; set; }
            public string[] birim_alislar { get; set; }
            public string[] fiyatlar { get; set; }
            public string[] adetler { get; set; }
            public string[] kdvler { get; set; }
            public string[] satis_sayfalar { get; set; }
            public string[] durumlar { get; set; }
            public string[] menseiler { get; set; }
            public string[] fiyat_degisim_tarihleri { get; set; }
            public string[] birimler { get; set; }
            public string[] adres_kefiller { get; set; }
            public string[] telefonlar { get; set; }
            public string[] odeme_tipleri { get; set; }
            public string[] personel_idler { get; set; }
            public string[] uygulamalar { get; set; }
            public string[] tarihler { get; set; }
            public string[] saatler { get; set; }
            public string[] musteri_adlari { get; set; }
            public string[] birim_fiyatlar { get; set; }
            public string[] toplam_tutarlar { get; set; }
            public string[] tutarlar { get; set; }
            public string[] odeme_notlari { get; set; }
            public string[] fatura_tarihleri { get; set; }
            public string[] firmalar_idleri { get; set; }
            public string[] iskontolar { get; set; }
            public string[] kdvsiz_tutarlar { get; set; }
            public string[] kdvli_tutarlar { get; set; }
            public string[] iskonto_2ler { get; set; }
            public string[] iskonto_3ler { get; set; }
            public string[] iskonto_4ler { get; set; }
            public string[] iskonto_5ler { get; set; }
            public string[] afu_idler { get; set; }
            public string[] personel_adlari { get; set; }
            public string[] personel_kodlari { get; set; }
            public string[] personel_parolalar { get; set; }
            public string[] personel_sifreli_parolalar { get; set; }
            public string[] firmalarlar { get; set; }
            public string[] musteriler { get; set; }
            public string[] urun_ekle_guncelleler { get; set; }
            public string[] urun_siller { get; set; }
            public string[] gelir_giderlerler { get; set; }
            public string[] alis_faturalar { get; set; }
            public string[] alis_faturasi_eklemeler { get; set; }
            public string[] satis_iskontolar { get; set; }
            public string[] turler { get; set; }
            public string[] alacak_notlari { get; set; }
            public string[] bilgiler { get; set; }
            public string[] gelir_adlari { get; set; }
            public string[] yetkili_adlari { get; set; }
            public string[] sabit_teller { get; set; }
            public string[] cep_teller { get; set; }
            public string[] adresler { get; set; }
            public string[] firma_adlari { get; set; }
            public string[] irsaliye_nolari { get; set; }
            public string[] belge_nolari { get; set; }
            public string[] sevk_tarihleri { get; set; }
            public string[] fatura_notlari { get; set; }
            public string[] afb_idler { get; set; }
            public string[] islem_sifresi_tekiller { get; set; }
            public string[] afi_idler { get; set; }
            public string[] musteri_notlari { get; set; }
            public string[] musteri_limitler { get; set; }
            public string[] kate_id_uniler { get; set; }
            public string[] ust_kategori_idler { get; set; }
            public string[] kategori_adlari { get; set; }
            public string[] satis_sayfalari { get; set; }
            public string[] islem_turleri { get; set; }
            public string[] icerik_1ler { get; set; }
            public string[] icerik_2ler { get; set; }
            public string[] icerik_3ler { get; set; }
            public string[] icerik_4ler { get; set; }
            public string[] icerik_5ler { get; set; }
            public string[] kimlik_nolar { get; set; }
            public string[] kan_grublari { get; set; }
            public string[] aranacak_kisiler { get; set; }
            public string[] gorevler { get; set; }
            public string[] baslangic_maaslar { get; set; }
            public string[] guncel_maaslar { get; set; }
            public string[] ibanlar { get; set; }
            public string[] digerler { get; set; }
            public string[] resimler { get; set; }
            /// <summary>
            /// The one single string among the arrays, so a request carries one value here even
            /// when the arrays around it hold many rows.
            /// </summary>
            public string para_birimi { get; set; }
            public string[] vergi_daireleri { get; set; }
            public string[] vergi_nolari { get; set; }
            public string[] fiyat_2_leri { get; set; }
            public string[] satis_sayfa_siralari { get; set; }
            public string[] stok_kodlari { get; set; }
            public string[] urun_aciklamalari { get; set; }
            public string[] iade_aciklamalari { get; set; }
            public string[] hareket_tipleri { get; set; }
            public string[] alanlar1 { get; set; }
            public string[] alanlar2 { get; set; }
            public string[] alanlar3 { get; set; }
            public string[] alanlar4 { get; set; }
            public string[] alanlar5 { get; set; }
            /// <summary>
            /// The arrays from TRYler through IRRler, followed by kur_tarihler, are separate
            /// properties rather than one keyed collection, so adding another rate column means
            /// adding another property here.
            /// </summary>
            public string[] TRYler { get; set; }
            public string[] USDler { get; set; }
            public string[] EURlar { get; set; }
            public string[] GBPler { get; set; }
            public string[] CHFler { get; set; }
            public string[] JPYler { get; set; }
            public string[] AZNler { get; set; }
            public string[] RUBler { get; set; }
            public string[] SARlar { get; set; }
            public string[] GEller { get; set; }
            public string[] IQDler { get; set; }
            public string[] IRRler { get; set; }
            public string[] kur_tarihler { get; set; }
            public string[] satis_birimler { get; set; }
            public string[] satis_birimler_2 { get; set; }
            public string[] alis_birimler { get; set; }
            /// <summary>
            /// iskonto_degerleri and iskonto_turleri are separate arrays, so a value and its type
            /// are matched only by sharing the same index.
            /// </summary>
            public string[] iskonto_degerleri { get; set; }
            public string[] iskonto_turleri { get; set; }
            public string[] odeme_tipi_idler { get; set; }
            public string[] kasa_tipleri { get; set; }
            public string[] odeme_tipi_adlari { get; set; }
            public string[] fiyat_turleri { get; set; }
            public string[] iade_faturalar { get; set; }
            public string[] ana_urunler { get; set; }
            public string[] alt_urunler { get; set; }
            public string[] varyant_tokenlari { get; set; }
            public string[] alt_varyant_tokenlari { get; set; }
            public string[] varyant_kodlari { get; set; }
            public string[] gg_tur_idler { get; set; }
            public string[] pos_komisyonlari { get; set; }
            public string[] diger_bilgiler { get; set; }
            public string[] maks_iskontolar { get; set; }
            public string[] maks_iskonto_turleri { get; set; }
            public string[] oturum_idler { get; set; }
            /// <summary>
            /// The last group uses English names where the rest use Turkish plurals; with default
            /// Newtonsoft.Json naming the JSON keys match each property name exactly, including
            /// case, so TRYler stays TRYler and tokens stays tokens.
            /// </summary>
            public string[] tokens { get; set; }
            public string[] processes { get; set; }
            public string[] descriptions { get; set; }
            public string[] products { get; set; }
            /// <summary>
            /// gunluk_raporlar, tarihsel_raporlar and raporda_karlar are strings like everything
            /// else, so any yes/no meaning has to be agreed by text value rather than by a bool
            /// type.
            /// </summary>
            public string[] gunluk_raporlar { get; set; }
            public string[] tarihsel_raporlar { get; set; }
            public string[] raporda_karlar { get; set; }
        }
    }
}
