/*
 * Carries one document header as a mutable property bag: identifiers, series and number, dates,
 * flags, totals and display names sit in private backing fields and pass unchanged through get/set
 * properties. No property computes from another, so totals such as GenelToplam, KDVToplami and
 * IskontoToplami hold whatever the caller last assigned, and the caller must keep them consistent.
 * Fields left unset read as Guid.Empty, DateTime.MinValue, zero, false or null.
 */
using System;
using System.Data.SqlClient;

namespace LordeVel.Classes
{
public class IrsaliyeFaturaClass{
       #region private elemanlar
        private Guid _BelgeID;
        private string _BelgeSeri;
        private string _BelgeNo;
        private DateTime _BelgeTarihi;
        private Guid _CariID;
        private DateTime _FiiliSevkTarihi;
        private bool _Faturali;
        /// <summary>
        /// KDVDurumu is a free string with no allowed-value check, unlike the numeric type ids
        /// further down.
        /// </summary>
        private string _KDVDurumu;
        private decimal _BelgeToplami;
        private decimal _KDVToplami;
        private decimal _GenelToplam;
        private decimal _IskontoToplami;
        private decimal _KesafetToplami;
        /// <summary>
        /// _Iptal and _BelgeDurumu are independent bools; setting one does not change the other or
        /// any total.
        /// </summary>
        private bool _Iptal;
        private Guid _FaturaID;
        private int _BelgeTipiID;
        private int _BelgeTurID;
        private bool _BelgeDurumu;
        /// <summary>
        /// _CariAdi and _BelgeTurAdi sit beside _CariID and _BelgeTurID but are not looked up from
        /// them, so each name and id pair must be set separately.
        /// </summary>
        private string _CariAdi;
        private string _BelgeTurAdi;
        private int _KalemSayisi;
        private decimal _IslemToplam;
        /// <summary>
        /// _Kontrol is an int that is read and written verbatim; nothing in this class gives it a
        /// meaning or a range.
        /// </summary>
        private int _Kontrol;
        /// <summary>
        /// BelgeFiiliSevkTarihi has its own backing field, separate from _FiiliSevkTarihi, so
        /// assigning one property leaves the other unchanged; code that reads a date must use the
        /// same property the filler wrote.
        /// </summary>
        private DateTime _BelgeFiiliSevkTarihi;
        /// <summary>
        /// _BelgeTipID and _BelgeTipiID are likewise two independent ints, so a value stored
        /// through BelgeTipID is not visible through BelgeTipiID.
        /// </summary>
        private int _BelgeTipID;
        #endregion
        #region public elemanlar
        public Guid BelgeID
        {
            get { return _BelgeID; }
            set { _BelgeID = value; }
        }
        public string BelgeSeri
        {
            get { return _BelgeSeri; }
            set { _BelgeSeri = value; }
        }
        public string BelgeNo
        {
            get { return _BelgeNo; }
            set { _BelgeNo = value; }
        }
        public DateTime BelgeTarihi
        {
            get { return _BelgeTarihi; }
            set { _BelgeTarihi = value; }
        }
        public Guid CariID
        {
            get { return _CariID; }
            set { _CariID = value; }
        }
        public DateTime FiiliSevkTarihi
        {
            get { return _FiiliSevkTarihi; }
            set { _FiiliSevkTarihi = value; }
        }
        public bool Faturali
        {
            get { return _Faturali; }
            set { _Faturali = value; }
        }
        public string KDVDurumu
        {
            get { return _KDVDurumu; }
            set { _KDVDurumu = value; }
        }
        public decimal BelgeToplami
        {
            get { return _BelgeToplami; }
            set { _BelgeToplami = value; }
        }
        public decimal KDVToplami
        {
            get { return _KDVToplami; }
            set { _KDVToplami = value; }
        }
        public decimal GenelToplam
        {
            get { return _GenelToplam; }
            set { _GenelToplam = value; }
        }
        public decimal IskontoToplami
        {
            get { return _IskontoToplami; }
            set { _IskontoToplami = value; }
        }
        public decimal KesafetToplami
        {
            get { return _KesafetToplami; }
            set { _KesafetToplami = value; }
        }
        public bool Iptal
        {
            get { return _Iptal; }
            set { _Iptal = value; }
        }
        public Guid FaturaID
        {
            get { return _FaturaID; }
            set { _FaturaID = value; }
        }
        public int BelgeTipiID
        {
            get { return _BelgeTipiID; }
            set { _BelgeTipiID = value; }
        }
        public int BelgeTurID
        {
            get { return _BelgeTurID; }
            set { _BelgeTurID = value; }
        }
        public bool BelgeDurumu
        {
            get { return _BelgeDurumu; }
            set { _BelgeDurumu = value; }
        }
        public string CariAdi
        {
            get { return _CariAdi; }
            set { _CariAdi = value; }
        }
        public string BelgeTurAdi
        {
            get { return _BelgeTurAdi; }
            set { _BelgeTurAdi = value; }
        }
        public int KalemSayisi
        {
            get { return _KalemSayisi; }
            set { _KalemSayisi = value; }
        }
        public decimal IslemToplam
        {
            get { return _IslemToplam; }
            set { _IslemToplam = value; }
        }
        public int Kontrol
        {
            get { return _Kontrol; }
            set { _Kontrol = value; }
        }
        public DateTime BelgeFiiliSevkTarihi
        {
            get { return _BelgeFiiliSevkTarihi; }
            set { _BelgeFiiliSevkTarihi = value; }
        }
        public int BelgeTipID
        {
            get { return _BelgeTipID; }
            set { _BelgeTipID = value; }
        }
        #endregion
        }
}
