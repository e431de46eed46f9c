/*
 * Sends locally stored station records to a central service in the background and marks each
 * record the service accepts. The constructor reads the dealer and distributor ids from the first
 * BayiBilgisi row, builds the sender with the distributor id, and starts a low-priority background
 * thread that waits ten seconds and then loops forever, running one sending cycle about every five
 * minutes. Each cycle checks the local database, sends pump islands, interface units, tanks, fuel
 * pumps, nozzles, sales, tank movements and price-table rows in that order, reports the current
 * ids of five definition tables, deletes tank movements marked for reload, and pulls firm and
 * currency data. Most send methods follow one pattern: select unmarked rows, send them one by one,
 * and set Kontrol=1 only on a positive result, so unmarked rows are picked up again next cycle.
 * Each method that queries replaces the shared _dt field with its own result before looping over
 * it.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace LordeVel.Classes
{
    internal class TabloKayitlari
    {
        /// <summary>
        /// Holds the result of the latest single send; the send methods test it right after each
        /// call and then leave it to be overwritten by the next one.
        /// </summary>
        private int _affected;
        /// <summary>
        /// Local database wrapper, built once from YerelSinif.list, which every query, update,
        /// delete and firm save in this class goes through.
        /// </summary>
        private readonly DataBaseConnection _dbLocal;
        /// <summary>
        /// Scratch table shared by all methods. Each method replaces it with its own query or
        /// service result before looping over it.
        /// </summary>
        private DataTable _dt;
        /// <summary>
        /// Sender to the central service. It is created with the distributor id read in the
        /// constructor, so that id must be loaded before this field is set.
        /// </summary>
        private readonly BayidenMerkezeVeriGonderimi _bmvg;

        /// <summary>
        /// Dealer, distributor and licence values are copied from the first BayiBilgisi row when
        /// the object is built. Most send calls take BayiId and DagiticiId from here rather than
        /// from each row.
        /// </summary>
        public string DagiticiId;
        public string BayiId;
        public string BayiLisansNo;

        /// <summary>
        /// Worker thread that runs VeriGondermeyeBasla. The constructor creates and starts it.
        /// </summary>
        public Thread EpdkOlustur { get; set; }

        /// <summary>
        /// Needs at least one row in BayiBilgisi: Rows[0] throws on an empty result, and the
        /// constructor then fails before the sender and the thread are created.
        /// </summary>
        public TabloKayitlari()
        {
            _dbLocal = new DataBaseConnection(YerelSinif.list);
            _dt = _dbLocal.SelectSqlCalistir("select BayiID,DagiticiID,BayiTipi,BayiLisansNo from BayiBilgisi");
            DagiticiId = _dt.Rows[0]["DagiticiID"].ToString();
            BayiId = _dt.Rows[0]["BayiID"].ToString();
            BayiLisansNo = _dt.Rows[0]["BayiLisansNo"].ToString();

            // Created after DagiticiId is read because the sender's constructor takes that value.
            _bmvg = new BayidenMerkezeVeriGonderimi(DagiticiId);
            EpdkOlustur=new Thread(VeriGondermeyeBasla);
            // As a background thread it does not keep the process alive, so the endless loop below
            // stops when the application exits.
            EpdkOlustur.IsBackground = true;
            EpdkOlustur.Priority = ThreadPriority.Lowest;
            EpdkOlustur.Start();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal built by
        /// string concatenation. For example, a'b becomes a''b. DBNull.ToString() gives an empty
        /// string, which stays empty.
        /// </summary>
        private static string SqlMetni(object deger)
        {
            return deger.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Endless loop that drives the sending cycle. When the connection check fails, it waits
        /// one minute and counts the miss. After more than ten misses it runs a cycle anyway.
        /// Trace: eleven failed checks raise the counter to 11, so on the twelfth pass 11 &gt; 10
        /// holds, the counter is reset, and a cycle runs even without a connection.
        /// </summary>
        private void VeriGondermeyeBasla()
        {
            int internetOfflineCounter = 0;
            // Waits ten seconds (10000 ms) before the first cycle.
            Thread.Sleep(10000);
            while (true)
            {
                if (Form1.BaglantiVarmi() || internetOfflineCounter > 10)
                {
                    try
                    {
                        // The reset happens before the cycle runs, so a cycle that throws still
                        // restarts the offline count from zero.
                        internetOfflineCounter = 0;
                        _5DakikadaGidenler();
                    }
                    catch (Exception ex)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(ex, "E00018", "Veri gönderimi");
                        }
                    }
                    finally
                    {
                        // The five-minute pause (300000 ms) is in finally, so it applies after a
                        // successful cycle and after a failed one alike.
                        Thread.Sleep(300000);
                    }
                }
                else
                {
                    // Each failed check logs E00019 and retries one minute (60000 ms) later, so an
                    // offline stretch writes one log entry per minute.
                    internetOfflineCounter++;
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(null, "E00019", "Internet Offline");
                    }
                    Thread.Sleep(60000);
                }
            }
        }

        /// <summary>
        /// One full sending cycle. It does nothing while YerelSinif.list is null. Data is sent only
        /// when BayiId, upper-cased, differs from the fixed id in the condition below and the
        /// database opens. Every step has its own try/catch with its own log code, so a failure in
        /// one table does not stop the later steps. The log-file trimming at the end depends only
        /// on the hour, not on the id or the connection.
        /// </summary>
        public void _5DakikadaGidenler()
        {
            if (YerelSinif.list != null)
            {
                if (BayiId.ToUpper() != "AAAAAAAA-BBBB-CCCC-DDDD-EEEEEEEEEEEE")
                {
                    // Opens the connection only to test that the database is reachable and closes
                    // it at once. The send methods then work through the wrapper's own query
                    // calls.
                    if (_dbLocal.ConnectionOpen().State == ConnectionState.Open)
                    {
                        _dbLocal.ConnectionClose();
                        // Pump islands are sent first, then interface units, tanks, fuel pumps and
                        // nozzles. In the rows sent, nozzles name a fuel pump and a tank,
                        // interface units name a pump, and fuel pumps name an interface unit.
                        try { SendPumpIslands(BayiId, DagiticiId); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000025", "SendPumpIslands");
                            }
                        }
                        try { SendInterfaceUnits(BayiId, DagiticiId); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000026", "SendInterfaceUnits");
                            }
                        }
                        try { SendFuelTanks(BayiId, DagiticiId); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000027", "SendFuelTanks");
                            }
                        }
                        try { SendFuelPumps(BayiId, DagiticiId); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000028", "SendFuelPumps");
                            }
                        }
                        try { SendNozzles(BayiId, DagiticiId); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000029", "SendFuelNozzles");
                            }
                        }
                        try { SendPumpSales(); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000029", "SendPumpSales");
                            }
                        }
                        try { SendTankMovements(); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000030", "SendTankMovements");
                            }
                        }
                        try { SendA5Tables(); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000031", "SendA5Tables");
                            }
                        }
                        try { DefinePassive(); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000032", "DefinePassive");
                            }
                        }
                        try { RemoveTankMovements(); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000033", "RmvTankMovements");
                            }
                        }
                        // Firms and Doviz share one try. Firms catches its own errors, so only an
                        // exception from Doviz reaches this catch and is logged as E000034.
                        try { Firms(); Doviz(); }
                        catch (Exception ex)
                        {
                            using (var el = new CreateLogEvent())
                            {
                                el.UpdateErrors(ex, "E000034", "Merkez Firma");
                            }
                        }
                    }
                    else
                    {
                        // Logged when the database probe does not return an open connection. The
                        // log trimming below still runs.
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E00020", "Veri gönderimi db bağlantısı yok");
                        }
                    }
                }
                // Trimming runs only while the local hour is 3, from 03:00 to 03:59. Because a
                // cycle runs about every five minutes, this block can run several times in that
                // hour. Only files still over the limit are rewritten, so after the first trim the
                // later passes leave them alone.
                if (DateTime.Now.Hour >= 3 && DateTime.Now.Hour < 4)
                {
                    try
                    {
                        var fiUp = new FileInfo(Application.StartupPath + "\\Logs\\Update.txt");
                        // 10485760 bytes is 10 × 1024 × 1024, that is 10 MiB. A file above that
                        // size is replaced by a single line holding the current time. The other
                        // log files below use the same limit.
                        if (fiUp.Exists && fiUp.Length > 10485760)
                        {
                            File.WriteAllText(fiUp.FullName, "Temizlenme Tarihi = " + DateTime.Now);
                        }

                        fiUp = new FileInfo(Application.StartupPath + "\\Logs\\ErrorLog.txt");
                        if (fiUp.Exists && fiUp.Length > 10485760)
                        {
                            File.WriteAllText(fiUp.FullName, "Temizlenme Tarihi = " + DateTime.Now);
                        }

                        fiUp = new FileInfo(Application.StartupPath + "\\Logs\\SerialPortErrorLog.txt");
                        if (fiUp.Exists && fiUp.Length > 10485760)
                        {
                            File.WriteAllText(fiUp.FullName, "Temizlenme Tarihi = " + DateTime.Now);
                        }

                        fiUp = new FileInfo(Application.StartupPath + "\\Logs\\SerialPortWriterLog.txt");
                        if (fiUp.Exists && fiUp.Length > 10485760)
                        {
                           File.WriteAllText(fiUp.FullName, "Temizlenme Tarihi = " + DateTime.Now);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Sends each PompaTanim row whose Kontrol is not 1. The id passed to the service comes
        /// from the BayiId and DagiticiId fields. A positive result marks the row as sent. A result
        /// of -1 is logged as E000035. Any other result leaves the row unmarked without a log
        /// entry, so it is sent again next cycle. An exception for one row is logged as E000036,
        /// and the loop moves on to the next row.
        /// </summary>
        public void SendPumpIslands(string dealerId, string distributorId)
        {
            _dt = _dbLocal.SelectSqlCalistir("Select * from PompaTanim where Kontrol <> 1");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.SendPumpIslands(_dt.Rows[i]["PompaID"].ToString(),
                        _dt.Rows[i]["PompaKodu"].ToString(), BayiId, DagiticiId);

                    if (_affected > 0)
                    {
                        // SqlMetni escapes the id before it is placed inside the quoted literal of
                        // the concatenated update.
                        _dbLocal.SqlCalistir("Update PompaTanim set Kontrol=1 where PompaID='" + SqlMetni(_dt.Rows[i]["PompaID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000035", "SendPumpIsland - '" + _dt.Rows[i]["PompaID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000036", "SendPumpIsland - '" + _dt.Rows[i]["PompaID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Same select-send-mark pattern as SendPumpIslands, for Arabirim rows. Each row also
        /// carries its address, type and the PompaID it belongs to. Log codes are E000037 for a -1
        /// result and E000038 for an exception.
        /// </summary>
        public void SendInterfaceUnits(string dealerId, string distributorId)
        {
            _dt = _dbLocal.SelectSqlCalistir("Select * from Arabirim where Kontrol <> 1");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.SendInterfaceUnits(_dt.Rows[i]["ArabirimID"].ToString(),
                        _dt.Rows[i]["ArabirimAdresi"].ToString(), _dt.Rows[i]["ArabirimTipi"].ToString(),
                        _dt.Rows[i]["PompaID"].ToString(), BayiId, DagiticiId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update Arabirim set Kontrol=1 where ArabirimID='" + SqlMetni(_dt.Rows[i]["ArabirimID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000037", "InterfaceUnits - '" + _dt.Rows[i]["ArabirimID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000038", "InterfaceUnits - '" + _dt.Rows[i]["ArabirimID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Same select-send-mark pattern, for Beyin rows, with E000039 and E000040 as log codes.
        /// </summary>
        public void SendFuelPumps(string dealerId, string distributorId)
        {
            _dt = _dbLocal.SelectSqlCalistir("Select * from Beyin where Kontrol <> 1");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    // Only the part of PompaNo before the first '/' is sent. For example, "3/4"
                    // sends "3", and a value without a slash is sent whole.
                    _affected = _bmvg.SendFuelPumps(_dt.Rows[i]["BeyinID"].ToString(),
                        _dt.Rows[i]["BeyinNo"].ToString(), _dt.Rows[i]["BeyinArabirimID"].ToString(),
                        _dt.Rows[i]["PompaNo"].ToString().Split('/')[0], BayiId, DagiticiId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update Beyin set Kontrol=1 where BeyinID='" + SqlMetni(_dt.Rows[i]["BeyinID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000039", "FuelPumps - '" + _dt.Rows[i]["BeyinID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000040", "FuelPumps - '" + _dt.Rows[i]["BeyinID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Same select-send-mark pattern, for Tabanca rows. Each nozzle is sent with its fuel code,
        /// its BeyinID and its TankID. Log codes are E000041 and E000042.
        /// </summary>
        public void SendNozzles(string dealerId, string distributorId)
        {
            _dt = _dbLocal.SelectSqlCalistir("Select * from Tabanca where Kontrol <> 1");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.SendNozzles(_dt.Rows[i]["TabancaID"].ToString(),
                        _dt.Rows[i]["TabancaNo"].ToString(), _dt.Rows[i]["TabancaYakitKodu"].ToString(),
                        _dt.Rows[i]["BeyinID"].ToString(), _dt.Rows[i]["TankID"].ToString(), BayiId, DagiticiId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update Tabanca set Kontrol=1 where TabancaID='" + SqlMetni(_dt.Rows[i]["TabancaID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000041", "FuelNozzles - '" + _dt.Rows[i]["TabancaID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000042", "FuelNozzles - '" + _dt.Rows[i]["TabancaID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Same select-send-mark pattern, for Tank rows. Unlike the methods above, it passes its
        /// dealerId and distributorId arguments to the service. The cycle supplies BayiId and
        /// DagiticiId for these, so the values match there.
        /// </summary>
        public void SendFuelTanks(string dealerId, string distributorId)
        {
            _dt = _dbLocal.SelectSqlCalistir("SELECT  * FROM Tank where Kontrol <> 1");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                // Capacity, height and offset are converted with Convert.ToDecimal, and the fuel
                // code with Convert.ToInt32, all from strings. A NULL column turns into an empty
                // string that fails to convert. That row is then logged as E000044 and left
                // unmarked.
                try
                {
                    // An empty TankID is replaced by Guid.Empty for the call. The Update below
                    // still uses the original empty value.
                    _affected = _bmvg.SendFuelTanks(_dt.Rows[i]["TankID"].ToString() == "" ? Guid.Empty.ToString() : _dt.Rows[i]["TankID"].ToString(),
                        _dt.Rows[i]["TankKodu"].ToString(),
                        _dt.Rows[i]["TankAdi"].ToString(),
                        Convert.ToDecimal(_dt.Rows[i]["TankKapasitesi"].ToString()),
                        Convert.ToInt32(_dt.Rows[i]["YakitKodu"].ToString()),
                        Convert.ToDecimal(_dt.Rows[i]["Yukseklik"].ToString()),
                        Convert.ToDecimal(_dt.Rows[i]["Ofset"].ToString()),
                        _dt.Rows[i]["Adres"].ToString(),
                        _dt.Rows[i]["Protokol"].ToString(),
                        dealerId, distributorId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update Tank set Kontrol=1 where TankID='" + SqlMetni(_dt.Rows[i]["TankID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000043", "SendFuelTanks - '" + _dt.Rows[i]["TankID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000044", "SendFuelTanks - '" + _dt.Rows[i]["TankID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Sends fuel sales rows that have Kontrol = 0, are not of movement type 50 and are more
        /// than five minutes old. The row's own BayiID is sent, not the field. Log codes are
        /// E000045 and E000046.
        /// </summary>
        public void SendPumpSales()
        {
            // When parametreler.LpgGonderilmesin is 1, the query adds a YakitKodu != 101 filter;
            // otherwise it is the same select without that filter. DATEDIFF counts minute
            // boundaries: a sale at 10:00 is still skipped at 10:05 (5) and picked up from 10:06
            // (6). A NULL TabancaID, or a missing nozzle-to-tank lookup, comes back as the fixed
            // GUID literal in the query instead of NULL.
            _dt = _dbLocal.SelectSqlCalistir("if ((select LpgGonderilmesin from parametreler)=1) SELECT HareketID, Tarih, YakitKodu, ISNULL(TabancaID,'00000000-0000-0000-0000-000000000000') as TabancaID, isnull((select TankID from Tabanca where TabancaID=Y.TabancaID),'00000000-0000-0000-0000-000000000000') As TankID, YakitBirimFiyati, YakitMiktari, YakitTutar, Plaka, OdemeTuru, HareketTipi, BayiID FROM dbo.YakitHareketleri Y where Y.Kontrol = 0 and HareketTipi<>50 and DATEDIFF(MINUTE,Y.Tarih,GETDATE())>5 and Y.YakitKodu!=101 else SELECT HareketID, Tarih, YakitKodu, ISNULL(TabancaID,'00000000-0000-0000-0000-000000000000') as TabancaID, isnull((select TankID from Tabanca where TabancaID=Y.TabancaID),'00000000-0000-0000-0000-000000000000') As TankID, YakitBirimFiyati, YakitMiktari, YakitTutar, Plaka, OdemeTuru, HareketTipi, BayiID FROM dbo.YakitHareketleri Y where Y.Kontrol = 0 and HareketTipi<>50 and DATEDIFF(MINUTE,Y.Tarih,GETDATE())>5 ");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.SendPumpSales(_dt.Rows[i]["HareketID"].ToString(),
                        Convert.ToDateTime(_dt.Rows[i]["Tarih"].ToString()),
                        Convert.ToInt32(_dt.Rows[i]["YakitKodu"].ToString()),
                        _dt.Rows[i]["TabancaID"].ToString(), _dt.Rows[i]["TankID"].ToString(),
                        Convert.ToDecimal(_dt.Rows[i]["YakitBirimFiyati"].ToString()),
                        Convert.ToDecimal(_dt.Rows[i]["YakitMiktari"].ToString()),
                        Convert.ToDecimal(_dt.Rows[i]["YakitTutar"].ToString()),
                        _dt.Rows[i]["Plaka"].ToString(),
                        Convert.ToInt32(_dt.Rows[i]["OdemeTuru"].ToString()),
                        Convert.ToInt32(_dt.Rows[i]["HareketTipi"].ToString()),
                        _dt.Rows[i]["BayiID"].ToString(), DagiticiId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update YakitHareketleri set Kontrol=1 where HareketID='" + SqlMetni(_dt.Rows[i]["HareketID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000045", "SendPumpSales - '" + _dt.Rows[i]["HareketID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000046", "SendPumpSales - '" + _dt.Rows[i]["HareketID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Sends tank movements that have Kontrol = 0 and are more than five minutes old, using the
        /// same minute-boundary rule as sales. Log codes are E000047 and E000048.
        /// </summary>
        public void SendTankMovements()
        {
            _dt = _dbLocal.SelectSqlCalistir("SELECT * FROM TankHareketleri where Kontrol = 0 and DATEDIFF(MINUTE,Tarih,GETDATE())>5 ");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.SendTankMovements(_dt.Rows[i]["HareketID"].ToString(),
                        _dt.Rows[i]["TankID"].ToString(), Convert.ToDateTime(_dt.Rows[i]["Tarih"].ToString()),
                        Convert.ToInt32(_dt.Rows[i]["YakitKodu"].ToString()),
                        Convert.ToDecimal(_dt.Rows[i]["YakitMiktari"].ToString()),
                        Convert.ToInt32(_dt.Rows[i]["HareketTipi"].ToString()),
                        Convert.ToDecimal(string.IsNullOrEmpty(_dt.Rows[i]["YakitSeviyesi"].ToString()) ? "0" : _dt.Rows[i]["YakitSeviyesi"].ToString()),
                        Convert.ToDecimal(string.IsNullOrEmpty(_dt.Rows[i]["SuSeviyesi"].ToString()) ? "0" : _dt.Rows[i]["SuSeviyesi"].ToString()),
                        Convert.ToDecimal(string.IsNullOrEmpty(_dt.Rows[i]["SuMiktari"].ToString()) ? "0" : _dt.Rows[i]["SuMiktari"].ToString()),
                        Convert.ToDecimal(string.IsNullOrEmpty(_dt.Rows[i]["Sicaklik"].ToString()) ? "0" : _dt.Rows[i]["Sicaklik"].ToString()),
                        _dt.Rows[i]["BayiID"].ToString(), DagiticiId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update TankHareketleri set Kontrol=1 where HareketID='" + SqlMetni(_dt.Rows[i]["HareketID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000047", "SendTankMovements - '" + _dt.Rows[i]["HareketID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000048", "SendTankMovements - '" + _dt.Rows[i]["HareketID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Sends EPDKTablo9 price rows that have Kontrol = 0. Log codes are E000049 and E000050.
        /// </summary>
        public void SendA5Tables()
        {
            _dt = _dbLocal.SelectSqlCalistir("SELECT * FROM EPDKTablo9 where Kontrol = 0 ");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.A5Tables(_dt.Rows[i]["Tablo9ID"].ToString(),
                        Convert.ToDateTime(_dt.Rows[i]["Tarih"].ToString()),
                        Convert.ToInt16(_dt.Rows[i]["YakitKodu"].ToString()),
                        Convert.ToDecimal(_dt.Rows[i]["PompaFiyati"].ToString()),
                        _dt.Rows[i]["BayiID"].ToString(), DagiticiId);

                    if (_affected > 0)
                    {
                        _dbLocal.SqlCalistir("Update EPDKTablo9 set Kontrol=1 where Tablo9ID='" + SqlMetni(_dt.Rows[i]["Tablo9ID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000049", "SendEpdkTables9 - '" + _dt.Rows[i]["Tablo9ID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000050", "SendEpdkTables9 - '" + _dt.Rows[i]["Tablo9ID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Sends to the service, per table, the full list of ids that exist locally. Type codes are
        /// 1 for Tank, 2 for Tabanca, 3 for Beyin, 4 for Arabirim and 5 for PompaTanim. An empty
        /// table sends nothing. Each stage has its own try, and a failure adds that stage's digit
        /// to hataliGonderim. For example, if the nozzle and pump-island stages fail, one E000051
        /// entry ending in "25" is written at the end.
        /// </summary>
        public void DefinePassive()
        {
            string ids = string.Empty;
            string hataliGonderim = string.Empty;
            try
            {
                // In T-SQL, '''' is a single-quote character, so each id comes back already
                // wrapped in quotes.
                _dt = _dbLocal.SelectSqlCalistir("select '''' + convert(varchar(36),TankID) + '''' as Id from Tank");
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    // Builds a list with a leading comma. For two tanks, ids becomes
                    // ",'id1','id2'", and Substring(1) below strips the first comma to give
                    // "'id1','id2'".
                    ids = ids + "," + _dt.Rows[i]["Id"];
                }
                if (!string.IsNullOrEmpty(ids)) _bmvg.DefinePassive(1, ids.Substring(1), BayiId, DagiticiId);
            }
            catch
            {
                hataliGonderim += "1";
            }

            try
            {
                // ids is cleared before each stage so one table's ids do not carry into the next
                // table's list.
                ids = string.Empty;
                _dt = _dbLocal.SelectSqlCalistir("select '''' + convert(varchar(36),TabancaID) + '''' as Id from Tabanca");
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    ids = ids + "," + _dt.Rows[i]["Id"];
                }
                if (!string.IsNullOrEmpty(ids)) _bmvg.DefinePassive(2, ids.Substring(1), BayiId, DagiticiId);
            }
            catch
            {
                hataliGonderim += "2";
            }

            try
            {
                ids = string.Empty;
                _dt = _dbLocal.SelectSqlCalistir("select '''' + convert(varchar(36),BeyinID) + '''' as Id from Beyin");
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    ids = ids + "," + _dt.Rows[i]["Id"];
                }
                if (!string.IsNullOrEmpty(ids)) _bmvg.DefinePassive(3, ids.Substring(1), BayiId, DagiticiId);
            }
            catch
            {
                hataliGonderim += "3";
            }

            try
            {
                ids = string.Empty;
                _dt = _dbLocal.SelectSqlCalistir("select '''' + convert(varchar(36),ArabirimID) + '''' as Id from Arabirim");
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    ids = ids + "," + _dt.Rows[i]["Id"];
                }
                if (!string.IsNullOrEmpty(ids)) _bmvg.DefinePassive(4, ids.Substring(1), BayiId, DagiticiId);
            }
            catch
            {
                hataliGonderim += "4";
            }

            try
            {
                ids = string.Empty;
                _dt = _dbLocal.SelectSqlCalistir("select '''' + convert(varchar(36),PompaID) + '''' as Id from PompaTanim");
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    ids = ids + "," + _dt.Rows[i]["Id"];
                }
                if (!string.IsNullOrEmpty(ids)) _bmvg.DefinePassive(5, ids.Substring(1), BayiId, DagiticiId);
            }
            catch
            {
                hataliGonderim += "5";
            }
            if (!string.IsNullOrEmpty(hataliGonderim))
            {
                using (var el = new CreateLogEvent())
                {
                    el.UpdateErrors(null, "E000051", "DefinePassive - " + hataliGonderim);
                }
            }
        }

        /// <summary>
        /// Handles TankHareketleri rows with EPDKTabloTipi 100. It calls the service's reload for
        /// each row and deletes the local row on any result of zero or more, including zero, which
        /// the send methods do not accept. A result of -1 keeps the row and logs E000052. Other
        /// negative results keep the row without logging. Exceptions are logged as E000053.
        /// </summary>
        public void RemoveTankMovements()
        {
            _dt = _dbLocal.SelectSqlCalistir("SELECT * FROM TankHareketleri where EPDKTabloTipi = 100");

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                try
                {
                    _affected = _bmvg.ReloadTankMovements(_dt.Rows[i]["HareketID"].ToString(), _dt.Rows[i]["BayiID"].ToString(), DagiticiId);

                    if (_affected >= 0)
                    {
                        _dbLocal.SqlCalistir("Delete from TankHareketleri where HareketID='" + SqlMetni(_dt.Rows[i]["HareketID"]) + "'");
                    }
                    else if (_affected == -1)
                    {
                        using (var el = new CreateLogEvent())
                        {
                            el.UpdateErrors(null, "E000052", "ReloadTankMovements - '" + _dt.Rows[i]["HareketID"] + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    using (var el = new CreateLogEvent())
                    {
                        el.UpdateErrors(ex, "E000053", "ReloadTankMovements - '" + _dt.Rows[i]["HareketID"] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Pulls the firm list from the service. A null DataSet does nothing. Each row of the first
        /// table is mapped to a FirmaClass and saved. When that table has no rows, FirmaGuncelle
        /// runs instead. Any exception, such as a DealerId that is not a valid Guid, ends the loop,
        /// leaves later rows unsaved and is logged as E00021.
        /// </summary>
        public void Firms()
        {
            try
            {
                DataSet ds = _bmvg.Firms(BayiId, DagiticiId);
                if (ds != null)
                {
                    _dt = ds.Tables[0];

                    for (int i = 0; i < _dt.Rows.Count; i++)
                    {
                        FirmaClass fc = new FirmaClass
                        {
                            FirmaID = new Guid(_dt.Rows[i]["DealerId"].ToString()),
                            FirmaAdi = _dt.Rows[i]["DealerName"].ToString(),
                            Tarih = Convert.ToDateTime(_dt.Rows[i]["Date"].ToString()),
                            AltFirmaSayisi = Convert.ToInt32(_dt.Rows[i]["Type"].ToString()),
                            OzelKod1 = _dt.Rows[i]["Code1"].ToString(),
                            OzelKod2 = _dt.Rows[i]["Code2"].ToString()
                        };
                        _affected = _dbLocal.FirmaKaydet(fc);
                    }
                    if (_dt.Rows.Count == 0)
                        _dbLocal.FirmaGuncelle();
                }
            }
            catch (Exception ex)
            {
                using (var el = new CreateLogEvent())
                {
                    el.UpdateErrors(ex, "E00021", "Merkez Firma");
                }
            }
        }

        /// <summary>
        /// Delegates entirely to the database wrapper. Any exception reaches the caller's E000034
        /// catch, because this method has no catch of its own.
        /// </summary>
        public void Doviz()
        {
            _dbLocal.DovizKaydet();
        }
    }
}
