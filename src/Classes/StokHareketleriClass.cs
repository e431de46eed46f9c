/*
 * Holds one stock record as a mutable property bag of ids, quantities, rates, amounts and text,
 * linked by Guid to BelgeID, FaturaID, DepoId and StokKartID. Every property returns and stores
 * its backing field unchanged, and no property computes, validates or rounds. Derived-looking
 * amounts such as ToplamKdv or IskontoSonrasiTutar therefore hold only what the caller assigned.
 * Unset Guids read Guid.Empty, numbers read zero, bools read false and strings read null.
 */
using System;
using System.Data.SqlClient;

   
namespace LordeVel.Classes
{
    public class StokHareketleriClass
    {

        #region private elemanlar
        private Guid _StokHareketID;
        private Guid _BelgeID;
        /// <summary>
        /// _GirisCikis is a single bool, so a movement has only two possible directions here;
        /// callers decide which value means which.
        /// </summary>
        private bool _GirisCikis;
        private bool _Siparislimi;
        private DateTime _HareketTarihi;
        /// <summary>
        /// _SecilenBirim is a bool, not an index, so it can tell apart only two choices even though
        /// there are three Birim quantity fields below.
        /// </summary>
        private bool _SecilenBirim;
        private decimal _SecilenMiktar;
        /// <summary>
        /// _Birim1Miktar, _Birim2Miktar and _Birim3Miktar are stored independently; nothing
        /// converts one into another, so changing SecilenMiktar or any one of them leaves the rest
        /// as they were.
        /// </summary>
        private decimal _Birim1Miktar;
        private decimal _Birim2Miktar;
        private decimal _Birim3Miktar;
        /// <summary>
        /// _KdvOran and _IskontoOran are float while the amounts are decimal, and C# has no
        /// implicit float-to-decimal conversion, so arithmetic needs an explicit cast, for example
        /// 100m * (decimal)18f / 100 = 18m.
        /// </summary>
        private float _KdvOran;
        private float _IskontoOran;
        private decimal _BirimFiyatKdvsiz;
        private decimal _BirimFiyatKdvli;
        /// <summary>
        /// Totals are not computed from unit price and quantity: with Miktar 10 and
        /// BirimFiyatKdvsiz 5, ToplamFiyatKdvsiz stays 0 until the caller assigns 50.
        /// </summary>
        private decimal _ToplamFiyatKdvsiz;
        private decimal _ToplamKdv;
        private decimal _ToplamIskonto;
        /// <summary>
        /// IskontoSonrasiTutar, ToplamFaturaIskontosu and FaturaIskontosuSonrasiTutar are likewise
        /// plain stores; the class subtracts nothing, so callers must keep these values in step
        /// with ToplamIskonto and the other amounts they assign.
        /// </summary>
        private decimal _IskontoSonrasiTutar;
        private decimal _ToplamFaturaIskontosu;
        private decimal _FaturaIskontosuSonrasiTutar;
        /// <summary>
        /// _VadeSuresi is a decimal, so it accepts fractional values as well as whole ones.
        /// </summary>
        private decimal _VadeSuresi;
        private decimal _MaliyetKdvsiz;
        private decimal _EkMaliyet;
        private Guid _FaturaID;
        /// <summary>
        /// _BirimBasinaMaliyet and _ToplamEkMaliyet are not derived from _EkMaliyet or _Miktar;
        /// each is stored exactly as assigned.
        /// </summary>
        private decimal _BirimBasinaMaliyet;
        private decimal _ToplamEkMaliyet;
        private string _Aciklama;
        /// <summary>
        /// _OtvOran is a float like the other rate fields and needs the same explicit cast before
        /// decimal arithmetic.
        /// </summary>
        private float _OtvOran;
        private int _DovizID;
        /// <summary>
        /// _Miktar is separate from _SecilenMiktar and the three Birim quantities, so setting one
        /// does not update the others.
        /// </summary>
        private decimal _Miktar;
        private int _StokTipiID;
        private Guid _DepoId;
        private string _StokKodu;
        /// <summary>
        /// _Kesafet and _KesafetTutar are independent decimals; KesafetTutar is not computed from
        /// Kesafet.
        /// </summary>
        private decimal _Kesafet;
        private string _TankAdi;
        /// <summary>
        /// _TankKodu and _TankAdi, like _YakitKodu and _YakitAdi, are stored separately; the name
        /// is not looked up from the code, so both must be set.
        /// </summary>
        private int _TankKodu;
        private decimal _KesafetTutar;
        private decimal _IskontoTutar;
        private int _YakitKodu;
        private string _YakitAdi;
        private string _Birim;
        /// <summary>
        /// _Tutar and _BirimFiyat exist alongside the Kdvsiz and Kdvli price fields and are not
        /// kept in sync with them.
        /// </summary>
        private decimal _Tutar;
        private decimal _BirimFiyat;
        private Guid _StokKartID;
        /// <summary>
        /// _HareketTipID is an unchecked int, so any value, zero included, is accepted.
        /// </summary>
        private int _HareketTipID;
        #endregion
 #region public elemanlar
 
public Guid StokHareketID
        {
            get { return _StokHareketID; }
            set { _StokHareketID = value; }
        }
        public Guid BelgeID
        {
            get { return _BelgeID; }
            set { _BelgeID = value; }
        }
        public bool GirisCikis
        {
            get { return _GirisCikis; }
            set { _GirisCikis = value; }
        }
        public bool Siparislimi
        {
            get { return _Siparislimi; }
            set { _Siparislimi = value; }
        }
        public DateTime HareketTarihi
        {
            get { return _HareketTarihi; }
            set { _HareketTarihi = value; }
        }
        public bool SecilenBirim
        {
            get { return _SecilenBirim; }
            set { _SecilenBirim = value; }
        }
        public decimal SecilenMiktar
        {
            get { return _SecilenMiktar; }
            set { _SecilenMiktar = value; }
        }
        public decimal Birim1Miktar
        {
            get { return _Birim1Miktar; }
            set { _Birim1Miktar = value; }
        }
        public decimal Birim2Miktar
        {
            get { return _Birim2Miktar; }
            set { _Birim2Miktar = value; }
        }
        public decimal Birim3Miktar
        {
            get { return _Birim3Miktar; }
            set { _Birim3Miktar = value; }
        }
        public float KdvOran
        {
            get { return _KdvOran; }
            set { _KdvOran = value; }
        }
        public float IskontoOran
        {
            get { return _IskontoOran; }
            set { _IskontoOran = value; }
        }
        public decimal BirimFiyatKdvsiz
        {
            get { return _BirimFiyatKdvsiz; }
            set { _BirimFiyatKdvsiz = value; }
        }
        public decimal BirimFiyatKdvli
        {
            get { return _BirimFiyatKdvli; }
            set { _BirimFiyatKdvli = value; }
        }
        public decimal ToplamFiyatKdvsiz
        {
            get { return _ToplamFiyatKdvsiz; }
            set { _ToplamFiyatKdvsiz = value; }
        }
        public decimal ToplamKdv
        {
            get { return _ToplamKdv; }
            set { _ToplamKdv = value; }
        }
        public decimal ToplamIskonto
        {
            get { return _ToplamIskonto; }
            set { _ToplamIskonto = value; }
        }
        public decimal IskontoSonrasiTutar
        {
            get { return _IskontoSonrasiTutar; }
            set { _IskontoSonrasiTutar = value; }
        }
        public decimal ToplamFaturaIskontosu
        {
            get { return _ToplamFaturaIskontosu; }
            set { _ToplamFaturaIskontosu = value; }
        }
        public decimal FaturaIskontosuSonrasiTutar
        {
            get { return _FaturaIskontosuSonrasiTutar; }
            set { _FaturaIskontosuSonrasiTutar = value; }
        }
        public decimal VadeSuresi
        {
            get { return _VadeSuresi; }
            set { _VadeSuresi = value; }
        }
        public decimal MaliyetKdvsiz
        {
            get { return _MaliyetKdvsiz; }
            set { _MaliyetKdvsiz = value; }
        }
        public decimal EkMaliyet
        {
            get { return _EkMaliyet; }
            set { _EkMaliyet = value; }
        }
        public Guid FaturaID
        {
            get { return _FaturaID; }
            set { _FaturaID = value; }
        }
        public decimal BirimBasinaMaliyet
        {
            get { return _BirimBasinaMaliyet; }
            set { _BirimBasinaMaliyet = value; }
        }
        public decimal ToplamEkMaliyet
        {
            get { return _ToplamEkMaliyet; }
            set { _ToplamEkMaliyet = value; }
        }
        public string Aciklama
        {
            get { return _Aciklama; }
            set { _Aciklama = value; }
        }
        public float OtvOran
        {
            get { return _OtvOran; }
            set { _OtvOran = value; }
        }
        public int DovizID
        {
            get { return _DovizID; }
            set { _DovizID = value; }
        }
        public decimal Miktar
        {
            get { return _Miktar; }
            set { _Miktar = value; }
        }
        public int StokTipiID
        {
            get { return _StokTipiID; }
            set { _StokTipiID = value; }
        }
        public Guid DepoId
        {
            get { return _DepoId; }
            set { _DepoId = value; }
        }
        public string StokKodu
        {
            get { return _StokKodu; }
            set { _StokKodu = value; }
        }
        public decimal Kesafet
        {
            get { return _Kesafet; }
            set { _Kesafet = value; }
        }
        public string TankAdi
        {
            get { return _TankAdi; }
            set { _TankAdi = value; }
        }
        public int TankKodu
        {
            get { return _TankKodu; }
            set { _TankKodu = value; }
        }
        public decimal KesafetTutar
        {
            get { return _KesafetTutar; }
            set { _KesafetTutar = value; }
        }
        public decimal IskontoTutar
        {
            get { return _IskontoTutar; }
            set { _IskontoTutar = value; }
        }
        public int YakitKodu
        {
            get { return _YakitKodu; }
            set { _YakitKodu = value; }
        }
        public string YakitAdi
        {
            get { return _YakitAdi; }
            set { _YakitAdi = value; }
        }
        public string Birim
        {
            get { return _Birim; }
            set { _Birim = value; }
        }
        public decimal Tutar
        {
            get { return _Tutar; }
            set { _Tutar = value; }
        }
        public decimal BirimFiyat
        {
            get { return _BirimFiyat; }
            set { _BirimFiyat = value; }
        }
        public Guid StokKartID
        {
            get { return _StokKartID; }
            set { _StokKartID = value; }
        }
        public int HareketTipID
        {
            get { return _HareketTipID; }
            set { _HareketTipID = value; }
        }

        #endregion
}
}
