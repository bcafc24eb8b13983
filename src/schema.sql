-- schema.sql: the T-SQL schema of the local database that the back office (src/*.cs) reads and writes.
-- One CREATE TABLE per table that the code's SQL names (tables in alphabetical order).
-- Each table holds the union of the columns that all of its statements use
-- (the download steps / the upload steps / HuginPrinter / allClass / the screens).
-- Types: DATE for dates / TIME for times / FLOAT for amounts prices quantities and rates /
-- INT for ids flags and counts / VARCHAR for text (VARCHAR(MAX) for long texts and base64 images).
-- IDENTITY(1,1) PRIMARY KEY only for ids that the code reads but no INSERT supplies.
-- Every other column allows NULL. guncelleme is the upload flag (0 = pending / 1 = sent or downloaded).
-- Comments stay outside the statements and hold no semicolons.

-- Purchase invoice headers. afb_id orders the upload batch.
CREATE TABLE alis_faturalari_bilgiler (
    afb_id INT IDENTITY(1,1) PRIMARY KEY,
    fatura_no VARCHAR(255) NULL,
    fatura_tarih DATE NULL,
    firmalar_id INT NULL,
    irsaliye_no VARCHAR(255) NULL,
    belge_no VARCHAR(255) NULL,
    sevk_tarihi DATE NULL,
    odeme_tipi VARCHAR(255) NULL,
    fatura_notu VARCHAR(MAX) NULL,
    iskonto_degeri FLOAT NULL,
    iskonto_turu VARCHAR(255) NULL,
    iade_fatura INT NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Purchase invoice return lines. afi_id orders the upload batch.
CREATE TABLE alis_faturalari_iade (
    afi_id INT IDENTITY(1,1) PRIMARY KEY,
    fatura_no VARCHAR(255) NULL,
    fatura_tarih DATE NULL,
    firmalar_id INT NULL,
    urun_barkodu VARCHAR(255) NULL,
    adet FLOAT NULL,
    birim_fiyati FLOAT NULL,
    iskonto FLOAT NULL,
    iskonto_2 FLOAT NULL,
    iskonto_3 FLOAT NULL,
    iskonto_4 FLOAT NULL,
    iskonto_5 FLOAT NULL,
    kdv FLOAT NULL,
    kdvsiz_tutar FLOAT NULL,
    kdvli_tutar FLOAT NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    islem_sifresi_tekil VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Purchase invoice lines. afu_id orders the upload batch.
CREATE TABLE alis_faturalari_urunler (
    afu_id INT IDENTITY(1,1) PRIMARY KEY,
    fatura_no VARCHAR(255) NULL,
    fatura_tarih DATE NULL,
    firmalar_id INT NULL,
    urun_barkodu VARCHAR(255) NULL,
    adet FLOAT NULL,
    birim_fiyati FLOAT NULL,
    iskonto FLOAT NULL,
    iskonto_2 FLOAT NULL,
    iskonto_3 FLOAT NULL,
    iskonto_4 FLOAT NULL,
    iskonto_5 FLOAT NULL,
    kdv FLOAT NULL,
    kdvsiz_tutar FLOAT NULL,
    kdvli_tutar FLOAT NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Suppliers. firmalar_id comes from the service.
CREATE TABLE firmalar (
    firmalar_id INT NULL,
    firma_adi VARCHAR(255) NULL,
    yetkili_adi VARCHAR(255) NULL,
    sabit_tel VARCHAR(255) NULL,
    cep_tel VARCHAR(255) NULL,
    adres VARCHAR(255) NULL,
    vergi_dairesi VARCHAR(255) NULL,
    vergi_no VARCHAR(255) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Supplier debts and payments.
CREATE TABLE firmalar_borc_odeme (
    firmalar_id INT NULL,
    bilgi VARCHAR(255) NULL,
    tur INT NULL,
    tutar FLOAT NULL,
    odeme_tipi VARCHAR(255) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Income and expense types (downloadInExTypeList). gg_tur_id is read but never inserted.
CREATE TABLE gelir_gider_turleri (
    gg_tur_id INT IDENTITY(1,1) PRIMARY KEY,
    tur_adi VARCHAR(255) NULL,
    durum INT NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL
);

-- Incomes. gelir_id is read by the download lookup and never inserted.
CREATE TABLE gelirler (
    gelir_id INT IDENTITY(1,1) PRIMARY KEY,
    gelir_adi VARCHAR(255) NULL,
    tutar FLOAT NULL,
    odeme_tipi VARCHAR(255) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    gg_tur_id INT NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Expenses. gider_id is read by the download lookup and never inserted.
CREATE TABLE giderler (
    gider_id INT IDENTITY(1,1) PRIMARY KEY,
    gider_adi VARCHAR(255) NULL,
    tutar FLOAT NULL,
    odeme_tipi VARCHAR(255) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    gg_tur_id INT NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Daily rates from the service (downloadDailyCurrency). getPriceAsCurreny reads the newest row by id.
CREATE TABLE gunluk_kur (
    id INT IDENTITY(1,1) PRIMARY KEY,
    kur_tarih DATE NULL,
    TRY FLOAT NULL,
    USD FLOAT NULL,
    EUR FLOAT NULL,
    GBP FLOAT NULL,
    CHF FLOAT NULL,
    JPY FLOAT NULL,
    AZN FLOAT NULL,
    RUB FLOAT NULL,
    SAR FLOAT NULL,
    GEL FLOAT NULL,
    IQD FLOAT NULL,
    IRR FLOAT NULL,
    tarih DATE NULL,
    saat TIME NULL
);

-- Member (user-entered) rates. getPriceAsCurreny reads the row of kur_tarih = today with the highest id.
--
CREATE TABLE gunluk_kur_uye (
    id INT IDENTITY(1,1) PRIMARY KEY,
    kur_tarih DATE NULL,
    TRY FLOAT NULL,
    USD FLOAT NULL,
    EUR FLOAT NULL,
    GBP FLOAT NULL,
    CHF FLOAT NULL,
    JPY FLOAT NULL,
    AZN FLOAT NULL,
    RUB FLOAT NULL,
    SAR FLOAT NULL,
    GEL FLOAT NULL,
    IQD FLOAT NULL,
    IRR FLOAT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    firma_id INT NULL,
    kur FLOAT NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Staff action queue written by allClass.hareket_ekle (alan_1 to alan_5 are cut to 50 characters).
-- uploadMotionList sends then deletes by hareket_id (the first commit named no id for it).
-- tarih and saat are text: hareket_ekle writes them as Char.
CREATE TABLE hareket (
    hareket_id INT IDENTITY(1,1) PRIMARY KEY,
    personel_id INT NULL,
    hareket_tipi VARCHAR(255) NULL,
    alan_1 VARCHAR(50) NULL,
    alan_2 VARCHAR(50) NULL,
    alan_3 VARCHAR(50) NULL,
    alan_4 VARCHAR(50) NULL,
    alan_5 VARCHAR(50) NULL,
    tarih VARCHAR(10) NULL,
    saat VARCHAR(8) NULL
);

-- Refund request queue (uploadRefundRequestList sends then deletes by talep_id).
CREATE TABLE iade_talepleri (
    talep_id INT IDENTITY(1,1) PRIMARY KEY,
    personel_id INT NULL,
    urun_barkodu VARCHAR(255) NULL,
    adet FLOAT NULL,
    iade_aciklama VARCHAR(255) NULL,
    tarih DATE NULL,
    saat TIME NULL
);

-- Categories. kategori_id is read by the download lookup and never inserted. kate_id_uni is the service's category id (urunler.kategori_id).
CREATE TABLE kategoriler (
    kategori_id INT IDENTITY(1,1) PRIMARY KEY,
    kate_id_uni INT NULL,
    ust_kategori_id INT NULL,
    kategori_adi VARCHAR(255) NULL,
    satis_sayfasi INT NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Customers (matched by musteri_adi).
CREATE TABLE musteriler (
    musteri_adi VARCHAR(255) NULL,
    telefon VARCHAR(255) NULL,
    adres VARCHAR(255) NULL,
    musteri_notu VARCHAR(MAX) NULL,
    musteri_limit FLOAT NULL,
    vergi_dairesi VARCHAR(255) NULL,
    vergi_no VARCHAR(255) NULL,
    iskonto FLOAT NULL,
    fiyat_turu VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Customer receivables. alacak_id is read by the download lookup and never inserted.
CREATE TABLE musteriler_alacak_odeme (
    alacak_id INT IDENTITY(1,1) PRIMARY KEY,
    musteri_adi VARCHAR(255) NULL,
    type VARCHAR(255) NULL,
    tutar FLOAT NULL,
    alacak_notu VARCHAR(MAX) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Payment types. odeme_tipi_id comes from the service. kasa_tipi 1 = cash and 2 = card (HuginPrinter).
CREATE TABLE odeme_tipleri (
    odeme_tipi_id INT NULL,
    odeme_tipi_adi VARCHAR(255) NULL,
    kasa_tipi INT NULL,
    durum INT NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Customer payments. odeme_tipi holds Nakit / Pos or an odeme_tipi_id (HuginPrinter). odeme_notu may hold a sale code.
-- odeme_id is read by the download lookup and HuginPrinter and never inserted.
CREATE TABLE odemeler (
    odeme_id INT IDENTITY(1,1) PRIMARY KEY,
    musteri_adi VARCHAR(255) NULL,
    tutar FLOAT NULL,
    odeme_tipi VARCHAR(255) NULL,
    odeme_notu VARCHAR(MAX) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    personel_id INT NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Scanned products queue (uploadScannedProductList sends then deletes by okutulan_id).
-- The first commit only deleted from it. Its columns are modelled on iade_talepleri.
CREATE TABLE okutulan_urunler (
    okutulan_id INT IDENTITY(1,1) PRIMARY KEY,
    personel_id INT NULL,
    urun_barkodu VARCHAR(255) NULL,
    adet FLOAT NULL,
    tarih DATE NULL,
    saat TIME NULL
);

-- Staff personal records (keyed by personel_id).
CREATE TABLE personel_kisisel_bilgiler (
    personel_id INT NULL,
    kimlik_no VARCHAR(255) NULL,
    telefon VARCHAR(255) NULL,
    adres VARCHAR(255) NULL,
    kan_grubu VARCHAR(255) NULL,
    aranacak_kisi VARCHAR(255) NULL,
    gorevi VARCHAR(255) NULL,
    baslangic_maasi VARCHAR(255) NULL,
    guncel_maasi VARCHAR(255) NULL,
    iban VARCHAR(255) NULL,
    diger VARCHAR(MAX) NULL,
    resim VARCHAR(MAX) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Staff session queue written by allClass.addStaffMotions (uploadStaffSessionList sends then deletes by oturum_id).
-- tarih and saat are text: addStaffMotions writes them as Char and uploadStaffSessionList sends them as read.
CREATE TABLE personel_oturumlar (
    oturum_id INT IDENTITY(1,1) PRIMARY KEY,
    personel_id INT NULL,
    token VARCHAR(255) NULL,
    process VARCHAR(255) NULL,
    description VARCHAR(MAX) NULL,
    products VARCHAR(MAX) NULL,
    tarih VARCHAR(10) NULL,
    saat VARCHAR(8) NULL
);

-- Staff permissions (flags).
CREATE TABLE personel_yetkileri (
    personel_id INT NULL,
    musteri INT NULL,
    urun_ekle_guncelle INT NULL,
    urun_sil INT NULL,
    firmalar INT NULL,
    gelir_giderler INT NULL,
    alis_faturasi INT NULL,
    alis_faturasi_ekleme INT NULL,
    satis_iskonto INT NULL,
    maks_iskonto FLOAT NULL,
    maks_iskonto_turu INT NULL,
    gunluk_rapor INT NULL,
    tarihsel_rapor INT NULL,
    raporda_kar INT NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Staff. personel_id comes from the service.
CREATE TABLE personeller (
    personel_id INT NULL,
    personel_adi VARCHAR(255) NULL,
    personel_kodu VARCHAR(255) NULL,
    personel_parola VARCHAR(255) NULL,
    personel_sifreli_parola VARCHAR(255) NULL,
    durum INT NULL,
    tarih DATE NULL,
    saat TIME NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Shelf (quick product) lists sent by uploadShelfInformation.
CREATE TABLE reyon_adlari (
    liste_1 VARCHAR(MAX) NULL,
    liste_2 VARCHAR(MAX) NULL,
    liste_3 VARCHAR(MAX) NULL,
    liste_4 VARCHAR(MAX) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Sale lines (class satislar_icerik / downloadSalesContentList keyed by satis_sifresi). satis_id is read by HuginPrinter and never inserted.
-- guncelleme DEFAULT 0 because sale lines are written by the till without the flag and
-- uploadSalesInfoList must find them with guncelleme=0. Download and import steps must write guncelleme=1 themselves.
CREATE TABLE satislar (
    satis_id INT IDENTITY(1,1) PRIMARY KEY,
    satis_kodu VARCHAR(255) NULL,
    satis_sifresi VARCHAR(255) NULL,
    urun_barkodu VARCHAR(255) NULL,
    adet FLOAT NULL,
    birim_alis FLOAT NULL,
    birim_fiyat FLOAT NULL,
    toplam_tutar FLOAT NULL,
    durum INT NULL,
    guncelleme INT NULL DEFAULT 0,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Sale headers (class satislar_bilgi / downloadSalesInfoList keyed by satis_kodu). odeme_tipi holds Nakit / Pos / Açık Hesap or an odeme_tipi_id (HuginPrinter).
-- guncelleme DEFAULT 0 because sales are written by the till without the flag and uploadSalesInfoList
-- (and sendOdealRequest which treats guncelleme=1 as sent) rely on new sales being 0. Download steps must write guncelleme=1 themselves.
CREATE TABLE satislar_bilgi (
    satis_kodu VARCHAR(255) NULL,
    adres_kefil VARCHAR(255) NULL,
    telefon VARCHAR(255) NULL,
    odeme_tipi VARCHAR(255) NULL,
    personel_id INT NULL,
    uygulama VARCHAR(255) NULL,
    tarih DATE NULL,
    saat TIME NULL,
    musteri_adi VARCHAR(255) NULL,
    durum INT NULL,
    guncelleme INT NULL DEFAULT 0,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Sale extra details (discount percent and POS fee read by HuginPrinter).
-- guncelleme DEFAULT 0 for the same reason as satislar_bilgi (written by the till with each sale and uploaded by uploadSalesInfoList).
CREATE TABLE satislar_bilgi_diger (
    satis_kodu VARCHAR(255) NULL,
    iskonto_degeri FLOAT NULL,
    pos_komisyonu FLOAT NULL,
    diger_bilgiler VARCHAR(MAX) NULL,
    guncelleme INT NULL DEFAULT 0,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Local deletions queue (uploadDeleteProcess sends then deletes by islem_id). icerik_1 to icerik_5 may hold SQL text.
CREATE TABLE silme_islemleri (
    islem_id INT IDENTITY(1,1) PRIMARY KEY,
    islem_turu VARCHAR(255) NULL,
    icerik_1 VARCHAR(MAX) NULL,
    icerik_2 VARCHAR(MAX) NULL,
    icerik_3 VARCHAR(MAX) NULL,
    icerik_4 VARCHAR(MAX) NULL,
    icerik_5 VARCHAR(MAX) NULL
);

-- Product trees (downloadProductTreeList). agac_id is read but never inserted.
CREATE TABLE urun_agaclari (
    agac_id INT IDENTITY(1,1) PRIMARY KEY,
    ana_urun VARCHAR(255) NULL,
    alt_urun VARCHAR(255) NULL,
    adet FLOAT NULL,
    iskonto_turu VARCHAR(255) NULL,
    iskonto_degeri FLOAT NULL,
    durum INT NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Product to sub-variant links (downloadProductVariantList). urun_varyant_id is read but never inserted.
CREATE TABLE urun_varyant_bilgisi (
    urun_varyant_id INT IDENTITY(1,1) PRIMARY KEY,
    urun_barkodu VARCHAR(255) NULL,
    alt_varyant_token VARCHAR(255) NULL,
    durum INT NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Variants. varyant_adi to islem_sifresi are the keys of class urunVaryantlari (downloadVariantList keyed by islem_sifresi).
CREATE TABLE urun_varyantlari (
    varyant_adi VARCHAR(255) NULL,
    varyant_degeri VARCHAR(255) NULL,
    varyant_token VARCHAR(255) NULL,
    alt_varyant_token VARCHAR(255) NULL,
    durum INT NULL,
    islem_sifresi VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Products (keyed by urun_barkodu). satis_birim / satis_birim_2 / alis_birim are currency codes used as gunluk_kur column names.
CREATE TABLE urunler (
    urun_barkodu VARCHAR(255) NULL,
    urun_adi VARCHAR(255) NULL,
    fiyat FLOAT NULL,
    fiyat_2 FLOAT NULL,
    birim_alis FLOAT NULL,
    adet FLOAT NULL,
    kdv INT NULL,
    satis_sayfa INT NULL,
    satis_sayfa_sira INT NULL,
    kategori_id INT NULL,
    birim_id INT NULL,
    durum INT NULL,
    mensei VARCHAR(255) NULL,
    fiyat_degisim_tarihi DATE NULL,
    stok_kodu VARCHAR(255) NULL,
    urun_aciklama VARCHAR(MAX) NULL,
    satis_birim VARCHAR(255) NULL,
    satis_birim_2 VARCHAR(255) NULL,
    alis_birim VARCHAR(255) NULL,
    varyant_kodu VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Member account (uploadUserInformation).
CREATE TABLE uye (
    firma_id INT NULL,
    ad VARCHAR(255) NULL,
    soyad VARCHAR(255) NULL,
    firma VARCHAR(255) NULL,
    parola VARCHAR(255) NULL,
    sifreli_parola VARCHAR(255) NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);

-- Member settings (uploadUserInformation). para_birimi is read by allClass.getCurreny and doviz_kur = 1 turns currency conversion on.
CREATE TABLE uye_bilgileri (
    firma_id INT NULL,
    tam_adi VARCHAR(255) NULL,
    ilce VARCHAR(255) NULL,
    terazi_baslangic VARCHAR(255) NULL,
    terazi_sonraki VARCHAR(255) NULL,
    fis_boyut VARCHAR(255) NULL,
    fiste_kdv INT NULL,
    adres VARCHAR(255) NULL,
    oto_urun_ekleme INT NULL,
    fis_aciklama VARCHAR(MAX) NULL,
    firma_logo VARCHAR(MAX) NULL,
    para_birimi VARCHAR(255) NULL,
    doviz_kur INT NULL,
    stok_durum INT NULL,
    guncelleme INT NULL,
    guncelleme_tarih DATE NULL,
    guncelleme_saat TIME NULL
);
