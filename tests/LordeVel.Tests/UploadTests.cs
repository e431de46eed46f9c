using System;
using System.Data;
using System.IO;
using System.Linq;
using LordeVel.Classes;
using Xunit;
using static LordeVel.Tests.StandIns;

namespace LordeVel.Tests
{
    /// <summary>The upload cycle, through TabloKayitlari and BayidenMerkezeVeriGonderimi, against both stand-ins.</summary>
    [Collection("stand-ins")]
    public class UploadTests
    {
        private readonly StandIns _s;

        public UploadTests(StandIns s)
        {
            _s = s;
        }

        private static Guid Island(string kod)
        {
            Guid id = Guid.NewGuid();
            Exec("insert into PompaTanim (PompaID, PompaKodu) values (@p0, @p1)", id, kod);
            return id;
        }

        private static Guid Tank(string kod)
        {
            Guid id = Guid.NewGuid();
            Exec("insert into Tank (TankID, TankKodu, TankAdi, TankKapasitesi, YakitKodu, Yukseklik, Ofset, Adres, Protokol) values (@p0, @p1, 'Benzin', 20000.5, 4, 200, 3.25, '2', 'Probe')", id, kod);
            return id;
        }

        /// <summary>
        /// bayiId is an object so that a null dealer can be inserted. Every sale has the same
        /// price, amount and total, and a plate with a non-ASCII letter and a hyphen.
        /// </summary>
        private static Guid Sale(DateTime tarih, int yakitKodu, int hareketTipi, object bayiId)
        {
            Guid id = Guid.NewGuid();
            Exec("insert into YakitHareketleri (HareketID, Tarih, YakitKodu, YakitBirimFiyati, YakitMiktari, YakitTutar, Plaka, OdemeTuru, HareketTipi, BayiID) values (@p0, @p1, @p2, 42.5, 10, 425, '34 ÇAB-12', 1, @p3, @p4)",
                id, tarih, yakitKodu, hareketTipi, bayiId);
            return id;
        }

        /// <summary>
        /// TankID is a fresh Guid with no Tank row behind it, and the time is one hour back. A null
        /// table type gives an ordinary movement; 100 gives the kind RemoveTankMovements removes.
        /// </summary>
        private static Guid Movement(int? epdkTabloTipi)
        {
            Guid id = Guid.NewGuid();
            Exec("insert into TankHareketleri (HareketID, TankID, Tarih, YakitKodu, YakitMiktari, HareketTipi, YakitSeviyesi, Sicaklik, EPDKTabloTipi, BayiID) values (@p0, @p1, @p2, 3, 8000.25, 1, 95.5, 13.75, @p3, @p4)",
                id, Guid.NewGuid(), DateTime.Now.AddHours(-1), epdkTabloTipi, new Guid(BayiId));
            return id;
        }

        /// <summary>
        /// Any earlier row for the same dealer is removed first, so a second call replaces the firm
        /// rather than adding a duplicate. The schema is written with the data so the columns
        /// survive the service's reload.
        /// </summary>
        private void PutFirm(string id, string name, string type, string code1)
        {
            DataSet store = _s.Service();
            DataTable firms = store.Tables["Firms"] ?? store.Tables.Add("Firms");
            foreach (string c in new[] { "DistributorId", "DealerId", "DealerName", "Date", "Type", "Code1", "Code2" })
                if (!firms.Columns.Contains(c)) firms.Columns.Add(c);
            foreach (DataRow old in firms.Select("DealerId = '" + id + "'")) firms.Rows.Remove(old);
            firms.Rows.Add(DagiticiId, id, name, "2026-12-01", type, code1, "K2");
            store.WriteXml(_s.ServiceFile, XmlWriteMode.WriteSchema);
        }

        [Fact]
        public void StationRecords_ArriveWithTheirValuesAndAreMarkedSentOnce()
        {
            Guid ada = Island("ADA-7"), arabirim = Guid.NewGuid(), beyin = Guid.NewGuid(), tank = Tank("T9"), tabanca = Guid.NewGuid();
            Exec("insert into Arabirim (ArabirimID, ArabirimAdresi, ArabirimTipi, PompaID) values (@p0, '5', '2', @p1)", arabirim, ada);
            Exec("insert into Beyin (BeyinID, BeyinNo, BeyinArabirimID, PompaNo) values (@p0, '4', @p1, '3/4')", beyin, arabirim);
            Exec("insert into Tabanca (TabancaID, TabancaNo, TabancaYakitKodu, BeyinID, TankID) values (@p0, '2', 4, @p1, @p2)", tabanca, beyin, tank);
            TabloKayitlari k = Kayitlar();
            Action send = () =>
            {
                k.SendPumpIslands(k.BayiId, k.DagiticiId);
                k.SendInterfaceUnits(k.BayiId, k.DagiticiId);
                k.SendFuelTanks(k.BayiId, k.DagiticiId);
                k.SendFuelPumps(k.BayiId, k.DagiticiId);
                k.SendNozzles(k.BayiId, k.DagiticiId);
            };
            // The island, interface, pump, nozzle and tank are linked through their Guids, and
            // each record must arrive carrying its parent's Guid.
            send();

            Assert.Equal("ADA-7", _s.Received("PumpIslands", ada)["pompaKodu"]);
            Assert.Equal(BayiId, _s.Received("PumpIslands", ada)["dealerId"]);
            Assert.Equal(DagiticiId, _s.Received("PumpIslands", ada)["distributorId"]);
            Assert.Equal(new[] { "5", "2", ada.ToString() }, new[] { "arabirimAdresi", "arabirimTipi", "pompaId" }.Select(c => _s.Received("InterfaceUnits", arabirim)[c]));
            // Decimals arrive with two places, so 20000.5 becomes 20000.50 and 200 becomes 200.00.
            Assert.Equal(new[] { "T9", "Benzin", "20000.50", "4", "200.00", "3.25", "2", "Probe" },
                new[] { "code", "name", "capacity", "yakitKodu", "height", "offset", "adress", "protocol" }.Select(c => _s.Received("FuelTanks", tank)[c]));
            // The stored PompaNo 3/4 is sent as 3, not as the whole text.
            Assert.Equal(new[] { "4", arabirim.ToString(), "3" }, new[] { "beyinNo", "arabirimId", "pompaNo" }.Select(c => _s.Received("FuelPumps", beyin)[c]));
            Assert.Equal(new[] { "2", "4", beyin.ToString(), tank.ToString() }, new[] { "number", "fuelId", "fuelPumpId", "fuelTankId" }.Select(c => _s.Received("FuelNozzles", tabanca)[c]));
            Assert.Equal(1, Kontrol("PompaTanim", "PompaID", ada));
            Assert.Equal(1, Kontrol("Arabirim", "ArabirimID", arabirim));
            Assert.Equal(1, Kontrol("Tank", "TankID", tank));
            Assert.Equal(1, Kontrol("Beyin", "BeyinID", beyin));
            Assert.Equal(1, Kontrol("Tabanca", "TabancaID", tabanca));

            // With the store file gone, any table that appears after the second run would mean a
            // marked row was sent again.
            File.Delete(_s.ServiceFile);
            send();
            Assert.Null(_s.Service().Tables["PumpIslands"]);
            Assert.Null(_s.Service().Tables["FuelNozzles"]);
        }

        [Fact]
        public void PumpSales_SendOldSalesWithCleanPlatesAndFollowTheLpgSetting()
        {
            DateTime old = DateTime.Now.AddMinutes(-10);
            // The ten-minute-old sales are due. The sale stamped now, the one with HareketTipi 50
            // and the one without a dealer must never be sent or marked.
            Guid sale = Sale(old, 3, 1, new Guid(BayiId)), lpg = Sale(old, 101, 1, new Guid(BayiId));
            Guid young = Sale(DateTime.Now, 3, 1, new Guid(BayiId)), tip50 = Sale(old, 3, 50, new Guid(BayiId)), noDealer = Sale(old, 3, 1, null);
            TabloKayitlari k = Kayitlar();
            // LpgGonderilmesin 1 holds back fuel code 101 and leaves it unmarked, so it goes on
            // the next run once the setting is back at 0.
            Exec("update Parametreler set LpgGonderilmesin = 1");
            try
            {
                k.SendPumpSales();
            }
            finally
            {
                Exec("update Parametreler set LpgGonderilmesin = 0");
            }
            // The plate 34 ÇAB-12 arrives as 34 AB12, with the non-ASCII letter and the hyphen
            // dropped. Unit price and amount carry three decimals; the total carries two.
            Assert.Equal("34 AB12", _s.Received("PumpSales", sale)["plate"]);
            Assert.Equal(new[] { "3", "42.500", "10.000", "425.00", "1", "1" },
                new[] { "yakitKodu", "unitPrice", "amount", "total", "odemeTipi", "hareketTipi" }.Select(c => _s.Received("PumpSales", sale)[c]));
            Assert.Null(_s.Received("PumpSales", lpg));
            Assert.Equal(0, Kontrol("YakitHareketleri", "HareketID", lpg));

            k.SendPumpSales();
            Assert.NotNull(_s.Received("PumpSales", lpg));
            Assert.Equal(1, Kontrol("YakitHareketleri", "HareketID", sale));
            Assert.Equal(1, Kontrol("YakitHareketleri", "HareketID", lpg));
            foreach (Guid unsent in new[] { young, tip50, noDealer })
            {
                Assert.Null(_s.Received("PumpSales", unsent));
                Assert.Equal(0, Kontrol("YakitHareketleri", "HareketID", unsent));
            }
            // The sale without a dealer is logged with E000045 and its Guid instead of being sent.
            Assert.Contains("| E000045 | SendPumpSales - '" + noDealer + "'", Log());
        }

        [Fact]
        public void TankMovementsAndPrices_ArriveAndAreMarkedSent()
        {
            Guid hareket = Movement(null), fiyat = Guid.NewGuid();
            Exec("insert into EPDKTablo9 (Tablo9ID, Tarih, YakitKodu, PompaFiyati, BayiID) values (@p0, @p1, 4, 44.125, @p2)", fiyat, new DateTime(2026, 12, 2), new Guid(BayiId));
            TabloKayitlari k = Kayitlar();
            k.SendTankMovements();
            k.SendA5Tables();

            // The insert sets no water values, so both arrive as 0. Amount, level and temperature
            // carry three decimals.
            Assert.Equal(new[] { "3", "8000.250", "1", "95.500", "0", "0", "13.750" },
                new[] { "yakitKodu", "fuelAmount", "hareketTipi", "fuelLevel", "waterLevel", "waterAmount", "temperature" }.Select(c => _s.Received("TankMovements", hareket)[c]));
            Assert.Equal(new[] { "4", "44.125", BayiId }, new[] { "yakitKodu", "pumpPrice", "dealerId" }.Select(c => _s.Received("A5Tables", fiyat)[c]));
            // Only the start of the date is compared, so any fraction or offset after it is
            // ignored.
            Assert.StartsWith("2026-12-02T00:00:00", _s.Received("A5Tables", fiyat)["date"].ToString());
            Assert.Equal(1, Kontrol("TankHareketleri", "HareketID", hareket));
            Assert.Equal(1, Kontrol("EPDKTablo9", "Tablo9ID", fiyat));
        }

        [Fact]
        public void DefinePassive_MarksWhatTheStationNoLongerListsPassiveAtTheCentre()
        {
            Guid kalan = Tank("K1"), giden = Tank("G1");
            TabloKayitlari k = Kayitlar();
            k.SendFuelTanks(k.BayiId, k.DagiticiId);
            // Once deleted, the tank is still held at the service but no longer listed by the
            // station. DefinePassive must flag it with 1, while the kept tank stays at 0.
            Exec("delete from Tank where TankID = @p0", giden);
            k.DefinePassive();

            Assert.Equal("1", _s.Received("FuelTanks", giden)["Passive"]);
            Assert.Equal("0", _s.Received("FuelTanks", kalan)["Passive"]);
        }

        [Fact]
        public void Reload_SendsMovementsOfTable100AndDeletesThemLocally()
        {
            Guid hareket = Movement(100);
            TabloKayitlari k = Kayitlar();
            k.SendTankMovements();
            Assert.NotNull(_s.Received("TankMovements", hareket));
            // Movements of table type 100 are sent like the others, then removed both from the
            // service and from TankHareketleri.
            k.RemoveTankMovements();

            Assert.Null(_s.Received("TankMovements", hareket));
            Assert.Empty(Query("select * from TankHareketleri where HareketID = @p0", hareket).Rows);
        }

        [Fact]
        public void Firms_LandEachWithItsOwnValues_AndNoneSetsAltFirmaSayisi4()
        {
            string a = Guid.NewGuid().ToString(), b = Guid.NewGuid().ToString();
            PutFirm(a, "Firma A", "1", "A1");
            PutFirm(b, "Firma B", "2", "B1");
            TabloKayitlari k = Kayitlar();
            // The second call must overwrite each Firmalar row with its own firm's Type, Code1 and
            // Date; one firm's values must not land on the other.
            k.Firms();
            PutFirm(a, "Firma A", "3", "A2");
            PutFirm(b, "Firma B", "5", "B2");
            k.Firms();

            DataTable t = Query("select FirmaID, FirmaAdi, AltFirmaSayisi, OzelKod1, Tarih from Firmalar where FirmaID in (@p0, @p1) order by FirmaAdi", new Guid(a), new Guid(b));
            Assert.Equal(new object[] { new Guid(a), "Firma A", 3, "A2", new DateTime(2026, 12, 1) }, t.Rows[0].ItemArray);
            Assert.Equal(new object[] { new Guid(b), "Firma B", 5, "B2", new DateTime(2026, 12, 1) }, t.Rows[1].ItemArray);

            // With no firms at the service, a Firms run sets AltFirmaSayisi to 4 on every local
            // firm row, including rows left by other tests.
            File.Delete(_s.ServiceFile);
            k.Firms();
            Assert.All(Query("select AltFirmaSayisi from Firmalar").Rows.Cast<DataRow>(), r => Assert.Equal(4, r[0]));
        }

        [Fact]
        public void ServiceChoice_FollowsTheAutomationFirm()
        {
            try
            {
                // AutomationFirm is static and shared by every test, so the finally resets it to
                // 1.
                YerelSinif.AutomationFirm = 2;
                Guid ada = Island("OTOM");
                Kayitlar().SendPumpIslands(BayiId, DagiticiId);
                Assert.Equal("otomservice.asmx", _s.Received("PumpIslands", ada)["Service"]);

                // With 4 no service is chosen, so the island is neither sent nor marked and is
                // logged with E000036.
                YerelSinif.AutomationFirm = 4;
                Guid yok = Island("YOK");
                Kayitlar().SendPumpIslands(BayiId, DagiticiId);
                Assert.Null(_s.Received("PumpIslands", yok));
                Assert.Equal(0, Kontrol("PompaTanim", "PompaID", yok));
                Assert.Contains("| E000036 | SendPumpIsland - '" + yok + "'", Log());
            }
            finally
            {
                YerelSinif.AutomationFirm = 1;
            }
        }

        [Fact]
        public void Cycle_SendsNothingForTheFixedDealerAndLogsAnUnreachableDatabase()
        {
            Guid ada = Island("SABIT");
            // Under this fixed dealer Guid the whole cycle sends nothing and leaves the island
            // unmarked. The real dealer is restored in the finally.
            Exec("update BayiBilgisi set BayiID = @p0", new Guid("AAAAAAAA-BBBB-CCCC-DDDD-EEEEEEEEEEEE"));
            try
            {
                Kayitlar()._5DakikadaGidenler();
            }
            finally
            {
                Exec("update BayiBilgisi set BayiID = @p0", new Guid(BayiId));
            }
            Assert.Null(_s.Received("PumpIslands", ada));
            Assert.Equal(0, Kontrol("PompaTanim", "PompaID", ada));

            // The record object is built while the database is still up. The run without a
            // database must log E00020 and send nothing, and StartSql in the finally brings the
            // database back.
            TabloKayitlari k = Kayitlar();
            _s.StopSql();
            try
            {
                k._5DakikadaGidenler();
            }
            finally
            {
                _s.StartSql();
            }
            Assert.Contains("| E00020 | Veri gönderimi db bağlantısı yok", Log());
            Assert.Null(_s.Received("PumpIslands", ada));
        }
    }
}
