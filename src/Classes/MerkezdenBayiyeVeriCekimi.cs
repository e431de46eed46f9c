/*
 * Defines an internal holder for a DagiticiID string that is set through its constructor, plus
 * MTSClass and its subclass TTSClass, which are plain property bags with no logic. TTSClass
 * inherits every MTSClass property and adds Kilometre and AracID, so a TTSClass instance can be
 * passed wherever an MTSClass is expected.
 */
using System;
using System.Data.SqlClient;

namespace LordeVel.Classes
{
    class MerkezdenBayiyeVeriCekimi
    {
        /// <summary>
        /// The setter is public, so DagiticiID can be replaced after construction; the constructor
        /// stores its argument as given, null included.
        /// </summary>
        public string DagiticiID { get; set; }

        public MerkezdenBayiyeVeriCekimi(string DagiticiID)
        {
            this.DagiticiID = DagiticiID;
        }
    }

    public class MTSClass {

    private Guid bayiID;
    public Guid BayiID {
        get { return bayiID; }
        set { bayiID = value; }
    }
    private Guid cariID;
    public Guid CariID {
        get { return cariID; }
        set { cariID = value; }
    }
    private string cariAdi;
    public string CariAdi {
        get { return cariAdi; }
        set { cariAdi = value; }
    }
    private string plaka;
    public string Plaka {
        get { return plaka; }
        set { plaka = value; }
    }
    private int yakitKodu;
    public int YakitKodu {
        get { return yakitKodu; }
        set { yakitKodu = value; }
    }
    private int yakitAlmaSekli;
    public int YakitAlmaSekli {
        get { return yakitAlmaSekli; }
        set { yakitAlmaSekli = value; }
    }
    private decimal aracYakitLimiti;
    public decimal AracYakitLimiti {
        get { return aracYakitLimiti; }
        set { aracYakitLimiti =value; }
    }
    /// <summary>
    /// Aktif here is an int, not a bool, so any integer is accepted and callers decide which values
    /// count as active.
    /// </summary>
    private int aktif;
    public int Aktif {
        get { return aktif; }
        set { aktif = value; }
    }

    }

    /// <summary>
    /// One vehicle recognition record: the customer's record with the vehicle's odometer and id.
    /// Kept in TasitTanima and keyed by Plaka.
    /// </summary>
    public class TTSClass : MTSClass {

    private double kilometre;
    public double Kilometre {
        get { return kilometre; }
        set { kilometre = value; }
    }
    private string aracID;
    public string AracID {
        get { return aracID; }
        set { aracID = value; }
    }

    }
   
  
}
