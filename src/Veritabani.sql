-- The station's database: every table and column that LordeVel's SQL names, and the
-- TankHareketiKaydet procedure. Batches are separated by GO lines.

CREATE TABLE dbo.BayiBilgisi (
    BayiID uniqueidentifier NOT NULL,
    DagiticiID uniqueidentifier NOT NULL,
    BayiTipi int NULL,
    BayiLisansNo nvarchar(50) NULL
)
GO
CREATE TABLE dbo.Parametreler (
    Otomasyon int NOT NULL DEFAULT 1,
    LpgGonderilmesin int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.PompaTanim (
    PompaID uniqueidentifier NOT NULL PRIMARY KEY,
    PompaKodu nvarchar(50) NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.Arabirim (
    ArabirimID uniqueidentifier NOT NULL PRIMARY KEY,
    ArabirimAdresi nvarchar(50) NULL,
    ArabirimTipi nvarchar(50) NULL,
    PompaID uniqueidentifier NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.Beyin (
    BeyinID uniqueidentifier NOT NULL PRIMARY KEY,
    BeyinNo nvarchar(20) NULL,
    BeyinArabirimID uniqueidentifier NULL,
    PompaNo nvarchar(20) NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.Tank (
    TankID uniqueidentifier NOT NULL PRIMARY KEY,
    TankKodu nvarchar(20) NULL,
    TankAdi nvarchar(50) NULL,
    TankKapasitesi decimal(18,2) NOT NULL DEFAULT 0,
    YakitKodu int NOT NULL,
    Yukseklik decimal(18,2) NOT NULL DEFAULT 0,
    Ofset decimal(18,2) NOT NULL DEFAULT 0,
    Adres nvarchar(50) NULL,
    Protokol nvarchar(50) NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.Tabanca (
    TabancaID uniqueidentifier NOT NULL PRIMARY KEY,
    TabancaNo nvarchar(20) NULL,
    TabancaYakitKodu int NULL,
    BeyinID uniqueidentifier NULL,
    TankID uniqueidentifier NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.YakitHareketleri (
    HareketID uniqueidentifier NOT NULL PRIMARY KEY,
    Tarih datetime NOT NULL,
    YakitKodu int NOT NULL,
    TabancaID uniqueidentifier NULL,
    YakitBirimFiyati decimal(18,3) NOT NULL DEFAULT 0,
    YakitMiktari decimal(18,3) NOT NULL DEFAULT 0,
    YakitTutar decimal(18,2) NOT NULL DEFAULT 0,
    Plaka nvarchar(20) NULL,
    OdemeTuru int NOT NULL DEFAULT 0,
    HareketTipi int NOT NULL DEFAULT 0,
    BayiID uniqueidentifier NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.TankHareketleri (
    HareketID uniqueidentifier NOT NULL PRIMARY KEY,
    TankID uniqueidentifier NULL,
    Tarih datetime NOT NULL,
    YakitKodu int NOT NULL,
    YakitMiktari decimal(18,3) NOT NULL DEFAULT 0,
    HareketTipi int NOT NULL DEFAULT 0,
    YakitSeviyesi decimal(18,3) NULL,
    SuSeviyesi decimal(18,3) NULL,
    SuMiktari decimal(18,3) NULL,
    Sicaklik decimal(18,3) NULL,
    BelgeID uniqueidentifier NULL,
    EPDKTabloTipi int NULL,
    BayiID uniqueidentifier NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.EPDKTablo9 (
    Tablo9ID uniqueidentifier NOT NULL PRIMARY KEY,
    Tarih datetime NOT NULL,
    YakitKodu int NOT NULL,
    PompaFiyati decimal(18,3) NOT NULL DEFAULT 0,
    BayiID uniqueidentifier NULL,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.Firmalar (
    FirmaID uniqueidentifier NOT NULL PRIMARY KEY,
    FirmaAdi nvarchar(100) NULL,
    IDParent uniqueidentifier NULL,
    Tarih date NULL,
    AltFirmaSayisi int NULL,
    PersonelID uniqueidentifier NULL,
    OzelKod1 nvarchar(50) NULL,
    OzelKod2 nvarchar(50) NULL
)
GO
CREATE TABLE dbo.Doviz (
    DovizAdi nvarchar(50) NOT NULL
)
GO
CREATE TABLE dbo.IrsaliyeFatura (
    BelgeID uniqueidentifier NOT NULL PRIMARY KEY,
    BelgeSeri nvarchar(20) NULL,
    BelgeNo nvarchar(20) NULL,
    BelgeTarihi date NULL,
    CariID uniqueidentifier NULL,
    BelgeFiiliSevkTarihi date NULL,
    Faturali bit NOT NULL DEFAULT 0,
    KDVDurumu nvarchar(20) NULL,
    BelgeToplami decimal(18,2) NOT NULL DEFAULT 0,
    KDVToplami decimal(18,2) NOT NULL DEFAULT 0,
    GenelToplam decimal(18,2) NOT NULL DEFAULT 0,
    IskontoToplami decimal(18,2) NOT NULL DEFAULT 0,
    KesafetToplami decimal(18,3) NOT NULL DEFAULT 0,
    Iptal bit NOT NULL DEFAULT 0,
    FaturaID uniqueidentifier NULL,
    BelgeTipID int NULL,
    BelgeTurID int NULL,
    BelgeDurumu bit NOT NULL DEFAULT 0,
    Kontrol int NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.StokHareketleri (
    StokHareketID uniqueidentifier NOT NULL PRIMARY KEY,
    BelgeID uniqueidentifier NULL,
    IskontoOran float NULL,
    ToplamIskonto decimal(18,2) NULL,
    Miktar decimal(18,3) NULL,
    DepoID uniqueidentifier NULL,
    Kesafet decimal(18,4) NULL,
    KesafetTutar decimal(18,2) NULL,
    Birim nvarchar(20) NULL,
    Tutar decimal(18,2) NULL,
    BirimFiyat decimal(18,3) NULL,
    StokKartID uniqueidentifier NULL,
    HareketTipID int NULL
)
GO
CREATE TABLE dbo.Kartlar (
    KartSeriNo nvarchar(50) NOT NULL PRIMARY KEY,
    KartTurID int NOT NULL DEFAULT 0,
    KartNo nvarchar(50) NULL,
    Aktif bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.TasitTanima (
    CariID uniqueidentifier NULL,
    CariAdi nvarchar(100) NULL,
    Plaka nvarchar(20) NOT NULL PRIMARY KEY,
    Kilometre float NULL,
    AracID nvarchar(50) NULL,
    YakitKodu int NULL,
    YakitAlmaSekli int NULL,
    AracYakitLimiti decimal(18,2) NULL,
    Aktif int NULL
)
GO
CREATE TABLE dbo.MusteriTanima (
    CariID uniqueidentifier NULL,
    CariAdi nvarchar(100) NULL,
    Plaka nvarchar(20) NOT NULL PRIMARY KEY,
    YakitKodu int NULL,
    YakitAlmaSekli int NULL,
    AracYakitLimiti decimal(18,2) NULL,
    Aktif int NULL
)
GO
-- A fill received from the centre, stored as the dealer's own tank movement.
CREATE PROCEDURE dbo.TankHareketiKaydet
    @HareketID uniqueidentifier, @TankID uniqueidentifier, @YakitKodu int, @YakitMiktari decimal(18,3),
    @HareketTipID int, @BelgeID uniqueidentifier, @YakitSeviyesi decimal(18,3), @SuMiktar decimal(18,3),
    @SuSeviyesi decimal(18,3), @Sicaklik decimal(18,3), @Tarih datetime
AS
INSERT INTO TankHareketleri (HareketID, TankID, Tarih, YakitKodu, YakitMiktari, HareketTipi, YakitSeviyesi,
    SuSeviyesi, SuMiktari, Sicaklik, BelgeID, BayiID, Kontrol)
SELECT @HareketID, @TankID, @Tarih, @YakitKodu, @YakitMiktari, @HareketTipID, @YakitSeviyesi,
    @SuSeviyesi, @SuMiktar, @Sicaklik, @BelgeID, BayiID, 0 FROM BayiBilgisi
GO
