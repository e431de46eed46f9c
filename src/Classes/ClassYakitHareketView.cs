/*
 * Defines two plain mutable records, DolumClass and FirmaClass, each a set of private fields
 * exposed through get/set properties with no validation, computation or database access. Callers
 * fill and read instances field by field, and nothing here links the two types or requires any
 * order of calls. Until set, Guid properties read Guid.Empty, DateTime properties read
 * DateTime.MinValue, numbers read zero and strings read null.
 */
using System;
using System.Data.SqlClient;


namespace LordeVel.Classes
{
    public class DolumClass {

        private Guid hareketID;

        /// <summary>
        /// The getter and setter pass the value straight through, so an unset HareketID reads
        /// Guid.Empty rather than a generated id.
        /// </summary>
        public Guid HareketID {
            get { return hareketID; }
            set { hareketID = value; }
        }

        private Guid tankID;

        public Guid TankID {
            get { return tankID; }
            set { tankID = value; }
        }

        private int yakitKodu;

        public int YakitKodu {
            get { return yakitKodu; }
            set { yakitKodu = value; }
        }

        private decimal yakitMiktari;

        public decimal YakitMiktari {
            get { return yakitMiktari; }
            set { yakitMiktari = value; }
        }

        /// <summary>
        /// HareketTipi is a plain int with no range check; any integer, including zero on an unset
        /// record, is accepted as is.
        /// </summary>
        private int hareketTipi;

        public int HareketTipi {
            get { return hareketTipi; }
            set { hareketTipi = value; }
        }

        private Guid belgeID;

        public Guid BelgeID {
            get { return belgeID; }
            set { belgeID = value; }
        }

        private DateTime tarih;

        public DateTime Tarih {
            get { return tarih; }
            set { tarih = value; }
        }
    }

    public class FirmaClass {

    private Guid firmaID;

    public Guid FirmaID
    {
        get { return firmaID; }
        set { firmaID = value; }
    }

    private string firmaAdi;

    public string FirmaAdi
    {
        get { return firmaAdi; }
        set { firmaAdi = value; }
    }

    private Guid idParent;

    public Guid IDParent
    {
        get { return idParent; }
        set { idParent = value; }
    }

    private DateTime tarih;

    public DateTime Tarih
    {
        get { return tarih; }
        set { tarih = value; }
    }

    /// <summary>
    /// AltFirmaSayisi is stored, not counted: nothing here derives it from IDParent links, so
    /// callers must keep it in step themselves.
    /// </summary>
    private int altFirmaSayisi;

    public int AltFirmaSayisi
    {
        get { return altFirmaSayisi; }
        set { altFirmaSayisi = value; }
    }

    private Guid personelID;

    public Guid PersonelID {
        get { return personelID; }
        set { personelID = value; }
    }

    private string ozelKod1;

    public string OzelKod1 {
        get { return ozelKod1; }
        set { ozelKod1 = value; }
    }

    private string ozelKod2;

    public string OzelKod2 {
        get { return ozelKod2; }
        set { ozelKod2 = value; }
    }

    }
}
