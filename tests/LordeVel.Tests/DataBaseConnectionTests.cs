using System;
using System.Data;
using System.Linq;
using LordeVel.Classes;
using Xunit;
using static LordeVel.Tests.StandIns;

namespace LordeVel.Tests
{
    /// <summary>Saving what the centre sends, and the query helpers, through DataBaseConnection.</summary>
    [Collection("stand-ins")]
    public class DataBaseConnectionTests
    {
        /// <summary>
        /// A new object on each call, built from the Baglanti.txt lines the fixture put in
        /// YerelSinif.list, so a second save can only find the first one's row through the
        /// database.
        /// </summary>
        private static DataBaseConnection Db()
        {
            return new DataBaseConnection(YerelSinif.list);
        }

        [Fact]
        public void IrsaliyeFaturaKaydet_InsertsThenUpdatesTheSameDocument()
        {
            var belge = new IrsaliyeFaturaClass { BelgeID = Guid.NewGuid(), BelgeNo = "A1", BelgeTarihi = DateTime.Today, BelgeFiiliSevkTarihi = DateTime.Today, GenelToplam = 10.5m };
            Assert.Equal(1, Db().IrsaliyeFaturaKaydet(belge));
            belge.BelgeNo = "A2";
            belge.GenelToplam = 20.25m;
            Assert.Equal(1, Db().IrsaliyeFaturaKaydet(belge));

            DataTable t = Query("select BelgeNo, GenelToplam, BelgeTarihi from IrsaliyeFatura where BelgeID = @p0", belge.BelgeID);
            Assert.Single(t.Rows);
            Assert.Equal("A2", t.Rows[0]["BelgeNo"]);
            Assert.Equal(20.25m, t.Rows[0]["GenelToplam"]);
            // BelgeTarihi was DateTime.Today, so the stored date must come back with no time of
            // day for this to pass.
            Assert.Equal(DateTime.Today, t.Rows[0]["BelgeTarihi"]);
        }

        [Fact]
        public void StokHareketleriKaydet_InsertsThenUpdatesTheSameMovement()
        {
            var hareket = new StokHareketleriClass { StokHareketID = Guid.NewGuid(), BelgeID = Guid.NewGuid(), Miktar = 5m, Birim = "LT", IskontoOran = 0.5f };
            Assert.Equal(1, Db().StokHareketleriKaydet(hareket));
            hareket.Miktar = 7.5m;
            Assert.Equal(1, Db().StokHareketleriKaydet(hareket));

            DataTable t = Query("select Miktar, Birim, IskontoOran from StokHareketleri where StokHareketID = @p0", hareket.StokHareketID);
            Assert.Single(t.Rows);
            Assert.Equal(7.5m, t.Rows[0]["Miktar"]);
            // IskontoOran goes in as the float 0.5f and is compared as the double 0.5; 0.5 is
            // exact in both types, so the check doesn't turn on rounding.
            Assert.Equal(0.5, t.Rows[0]["IskontoOran"]);
        }

        [Fact]
        public void KartlarKaydet_InsertsOnceAndLeavesAnExistingCard()
        {
            // The GUID suffix gives a serial no other test or earlier row can hold.
            var kart = new KartlarClass { KartSeri = "S-" + Guid.NewGuid().ToString("N"), KartNo = "100" };
            Assert.Equal(1, Db().KartlarKaydet(kart));
            kart.KartNo = "200";
            Assert.Equal(0, Db().KartlarKaydet(kart));

            DataTable t = Query("select KartNo, Aktif from Kartlar where KartSeriNo = @p0", kart.KartSeri);
            Assert.Single(t.Rows);
            Assert.Equal("100", t.Rows[0]["KartNo"]);
            Assert.Equal(false, t.Rows[0]["Aktif"]);
        }

        [Fact]
        public void TtsKaydet_InsertsThenUpdatesByPlakaKeepingCariAdi()
        {
            // Plaka is the key of the update; with Ticks ending in 12345 it is "06 T12345".
            var tasit = new TTSClass { CariID = Guid.NewGuid(), CariAdi = "Birinci", Plaka = "06 T" + DateTime.Now.Ticks % 100000, Kilometre = 1200.5, AracID = "A1", AracYakitLimiti = 50m, Aktif = 1 };
            Assert.Equal(1, Db().TtsKaydet(tasit));
            tasit.CariAdi = "İkinci";
            tasit.Kilometre = 1500;
            Assert.Equal(1, Db().TtsKaydet(tasit));

            DataTable t = Query("select CariAdi, Kilometre, AracID from TasitTanima where Plaka = @p0", tasit.Plaka);
            Assert.Single(t.Rows);
            // After the second save CariAdi is still "Birinci" while Kilometre is 1500, so the
            // update by plate changes other columns but keeps the name.
            Assert.Equal("Birinci", t.Rows[0]["CariAdi"]);
            Assert.Equal(1500.0, t.Rows[0]["Kilometre"]);
        }

        [Fact]
        public void MtsKaydet_InsertsThenUpdatesByPlakaKeepingCariAdi()
        {
            var musteri = new MTSClass { CariID = Guid.NewGuid(), CariAdi = "Birinci", Plaka = "06 M" + DateTime.Now.Ticks % 100000, YakitKodu = 3, AracYakitLimiti = 50m };
            Assert.Equal(1, Db().MtsKaydet(musteri));
            musteri.CariAdi = "İkinci";
            musteri.AracYakitLimiti = 75.5m;
            Assert.Equal(1, Db().MtsKaydet(musteri));

            DataTable t = Query("select CariAdi, AracYakitLimiti from MusteriTanima where Plaka = @p0", musteri.Plaka);
            Assert.Single(t.Rows);
            Assert.Equal("Birinci", t.Rows[0]["CariAdi"]);
            Assert.Equal(75.5m, t.Rows[0]["AracYakitLimiti"]);
        }

        [Fact]
        public void DolumKaydet_GoesThroughTheProcedureAndSkipsAKnownMovement()
        {
            var dolum = new DolumClass { HareketID = Guid.NewGuid(), TankID = Guid.NewGuid(), YakitKodu = 3, YakitMiktari = 1500.5m, HareketTipi = 2, Tarih = new DateTime(2026, 12, 1, 10, 30, 0) };
            Assert.Equal(1, Db().DolumKaydet(dolum));
            // The same HareketID again answers 0: a known movement is not saved twice.
            Assert.Equal(0, Db().DolumKaydet(dolum));

            DataTable t = Query("select YakitMiktari, HareketTipi, SuMiktari, Tarih, BayiID, Kontrol from TankHareketleri where HareketID = @p0", dolum.HareketID);
            Assert.Single(t.Rows);
            Assert.Equal(1500.5m, t.Rows[0]["YakitMiktari"]);
            Assert.Equal(2, t.Rows[0]["HareketTipi"]);
            // The test expects the saved row to hold SuMiktari 0, BayiID the fixture's BayiId and
            // Kontrol 0, none of which were set on the DolumClass.
            Assert.Equal(0m, t.Rows[0]["SuMiktari"]);
            Assert.Equal(dolum.Tarih, t.Rows[0]["Tarih"]);
            Assert.Equal(new Guid(BayiId), t.Rows[0]["BayiID"]);
            Assert.Equal(0, t.Rows[0]["Kontrol"]);
        }

        [Fact]
        public void DovizKaydet_LeavesOnlyTheCurrencySetting()
        {
            // An extra currency row, to show DovizKaydet leaves only the one named in settings.
            Exec("insert into Doviz (DovizAdi) values (@p0)", "USD");
            Db().DovizKaydet();

            DataTable t = Query("select DovizAdi from Doviz");
            Assert.Single(t.Rows);
            // CurrencyName comes from the program's own config, copied into the settings by the
            // fixture.
            Assert.Equal(Properties.Settings.Default.CurrencyName, t.Rows[0]["DovizAdi"]);
        }

        [Fact]
        public void QueryHelpers_ReadAndWriteTheDatabase()
        {
            var db = Db();
            Guid ada = Guid.NewGuid();
            Assert.Equal(1, db.SqlCalistir("insert into PompaTanim (PompaID, PompaKodu, Kontrol) values (@id, 'Q-1', 1)", new[] { db.CreateParameter("@id", SqlDbType.UniqueIdentifier, ada) }));
            Assert.Equal("Q-1", db.SelectSqlCalistir("select PompaKodu from PompaTanim where PompaID = @id", db.CreateParameter("@id", SqlDbType.UniqueIdentifier, ada)).Rows[0][0]);
            Assert.Equal(1, db.SqlCalistir("update PompaTanim set PompaKodu = 'Q-2' where PompaID = '" + ada + "'"));
            Assert.Equal("Q-2", db.MyScalar("select PompaKodu from PompaTanim where PompaID = '" + ada + "'"));
            Assert.Single(db.MyReader("select * from PompaTanim where PompaKodu = 'Q-2'").Rows);
            // The fixture sets YerelSinif.AutomationFirm to 1, and the test expects 1 here.
            Assert.Equal(1, db.AutomationFirm());

            db.SqlCalistir("create procedure PompaSil @PompaID uniqueidentifier as delete from PompaTanim where PompaID = @PompaID");
            db.SqlCalistir("create procedure AdalarListesi as select PompaKodu from PompaTanim");
            Assert.Contains(db.GetDataTableByStoredProcedure("AdalarListesi").Rows.Cast<DataRow>(), r => "Q-2".Equals(r[0]));
            // The parameter array ends in a null entry; the test expects the call to still run and
            // answer 1 for the deleted row.
            Assert.Equal(1, db.ExecuteStoredProcedure("PompaSil", new[] { db.CreateParameter("@PompaID", SqlDbType.UniqueIdentifier, ada), null }));
            // The row is already gone and PompaSil selects nothing, so GetDataTable gives an empty
            // table.
            Assert.Empty(db.GetDataTable("PompaSil", new[] { db.CreateParameter("@PompaID", SqlDbType.UniqueIdentifier, ada) }, false).Rows);
            Assert.Equal(0, db.MyReader("select * from PompaTanim where PompaKodu = 'Q-2'").Rows.Count);

            // A procedure read through GetDataTableByStoredProcedure runs once.
            string seri = "P-" + Guid.NewGuid().ToString("N");
            Exec("insert into Kartlar (KartSeriNo, KartTurID) values (@p0, 0)", seri);
            db.SqlCalistir("create procedure KartSay @KartSeriNo nvarchar(50) as update Kartlar set KartTurID = KartTurID + 1 where KartSeriNo = @KartSeriNo");
            Assert.NotNull(db.GetDataTableByStoredProcedure("KartSay", new[] { db.CreateParameter("@KartSeriNo", SqlDbType.NVarChar, seri) }));
            // KartTurID starts at 0 and the procedure adds 1 on each run, so 1 means it ran once;
            // a second run would leave 2.
            Assert.Equal(1, Query("select KartTurID from Kartlar where KartSeriNo = @p0", seri).Rows[0][0]);
        }

        /// <summary>
        /// One object alternates save methods with SqlCalistir and AutomationFirm, in both the
        /// string and the parameter forms of SqlCalistir.
        /// </summary>
        [Fact]
        public void QueryHelpers_RunAfterASaveMethodLeftTheConnectionOpen()
        {
            var db = Db();
            Func<FirmaClass> firma = () => new FirmaClass { FirmaID = Guid.NewGuid(), FirmaAdi = "Açık", Tarih = DateTime.Today };
            Assert.Equal(1, db.FirmaKaydet(firma()));
            Assert.Equal(1, db.AutomationFirm());
            FirmaClass son = firma();
            Assert.Equal(1, db.FirmaKaydet(son));
            // Each FirmaKaydet makes a new firm, so this update matches only the row saved from
            // son.
            Assert.Equal(1, db.SqlCalistir("update Firmalar set OzelKod1 = 'K1' where FirmaID = '" + son.FirmaID + "'"));
            Assert.Equal(1, db.FirmaKaydet(firma()));
            Assert.Equal(1, db.SqlCalistir("update Firmalar set OzelKod2 = 'K2' where FirmaID = @id", new[] { db.CreateParameter("@id", SqlDbType.UniqueIdentifier, son.FirmaID) }));
        }

        [Fact]
        public void Failures_AreLoggedAndAnsweredWithTheDocumentedValue()
        {
            var db = Db();
            // A random column name that can't exist, so every query below fails.
            string column = "Yok" + Guid.NewGuid().ToString("N");
            Assert.Empty(db.MyReader("select " + column + " from Tank").Rows);
            // The expected answers to failure are an empty table, null, 0, null and -1, each with
            // its log code and the helper's name.
            Assert.Contains("| E00022 | MyReader :select " + column, Log());
            Assert.Null(db.MyScalar("select " + column + " from Beyin"));
            Assert.Contains("| E00023 | MyScalar :select " + column + " from Beyin", Log());
            Assert.Equal(0, db.ExecuteStoredProcedure(column));
            Assert.Contains("| E00023 | ExecuteSp :" + column, Log());
            Assert.Null(db.GetDataTableByStoredProcedure(column));
            Assert.Contains("| E00024 | GetDataTable :" + column, Log());
            // A card without a serial fails in the id check and is not saved.
            Assert.Equal(-1, db.KartlarKaydet(new KartlarClass()));
            Assert.Contains("| E00013 | Kartlar", Log());
        }
    }
}
