using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LordeVel.Classes;
using Xunit;

namespace LordeVel.Tests
{
    /// <summary>
    /// Starts the SQL Server and web service stand-ins from stubs/ on the ports that the program's
    /// Baglanti.txt and App.config name, with a new database and store, and offers the tests'
    /// shared helpers.
    /// </summary>
    public class StandIns : IDisposable
    {
        public const string BayiId = "7c9e6679-7425-40de-944b-e07fc1f90ae7";
        public const string DagiticiId = "3f2504e0-4f89-41d3-9a0c-0305e82c3301";
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lordevel-tests-" + Guid.NewGuid().ToString("N"));
        private Process _sql, _web;

        public StandIns()
        {
            Directory.CreateDirectory(_dir);
            File.Delete(LogFile);
            StartSql();
            StartWeb();
            YerelSinif.list = new ArrayList(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Baglanti.txt")));
            YerelSinif.AutomationFirm = 1;
            // The settings provider reads the runner's config: copy in the program's own.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LordeVel.exe.config") };
            var settings = (ClientSettingsSection)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("applicationSettings/LordeVel.Properties.Settings");
            foreach (SettingElement e in settings.Settings) Properties.Settings.Default[e.Name] = e.Value.ValueXml.InnerText;
        }

        public string ServiceFile { get { return Path.Combine(_dir, "service.xml"); } }

        private static string FindRoot(string dir)
        {
            return Directory.Exists(Path.Combine(dir, "stubs")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
        }

        private static Process Start(string exe, string args, int port)
        {
            var p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Root, exe) + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            p.BeginOutputReadLine();
            for (int i = 0; i < 150; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return p;
                }
                catch (SocketException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new Exception(exe + " did not start");
        }

        public void StartSql()
        {
            _sql = Start("stubs/SqlServer/bin/Debug/net48/SqlServerStub.exe", "11433 " +
                string.Join(" ", new[] { Path.Combine(_dir, "station.db"), Path.Combine(Root, "src/Veritabani.sql"), Path.Combine(Root, "stubs/station.sql") }.Select(a => "\"" + a + "\"")), 11433);
            // The pool keeps a failed open's error for a while; a new server starts clean.
            SqlConnection.ClearAllPools();
        }

        public void StopSql()
        {
            _sql.Kill();
            _sql.WaitForExit();
            SqlConnection.ClearAllPools();
        }

        public void StartWeb()
        {
            _web = Start("stubs/WebService/bin/Debug/net48/WebServiceStub.exe", "18080 \"" + ServiceFile + "\"", 18080);
        }

        public void StopWeb()
        {
            _web.Kill();
            _web.WaitForExit();
        }

        public void Dispose()
        {
            StopWeb();
            StopSql();
        }

        /// <summary>What the web service stand-in holds.</summary>
        public DataSet Service()
        {
            var ds = new DataSet();
            if (File.Exists(ServiceFile)) ds.ReadXml(ServiceFile);
            return ds;
        }

        /// <summary>The record of this kind and id that the service holds, or null.</summary>
        public DataRow Received(string kind, Guid id)
        {
            DataTable t = Service().Tables[kind];
            return t == null ? null : t.Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals(r[0].ToString(), id.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Runs SQL through the program's DataBaseConnection, with the values as @p0, @p1...</summary>
        public static int Exec(string sql, params object[] values)
        {
            return new DataBaseConnection(YerelSinif.list).SqlCalistir(sql, Parameters(values));
        }

        public static DataTable Query(string sql, params object[] values)
        {
            return new DataBaseConnection(YerelSinif.list).GetDataTable(sql, Parameters(values), true);
        }

        public static object Kontrol(string table, string idColumn, Guid id)
        {
            return Query("select Kontrol from " + table + " where " + idColumn + " = @p0", id).Rows[0][0];
        }

        private static SqlParameter[] Parameters(object[] values)
        {
            return values.Select((v, i) => new SqlParameter("@p" + i, v ?? DBNull.Value)).ToArray();
        }

        private static string LogFile { get { return Path.Combine(Application.StartupPath, "Logs", "ErrorLog.txt"); } }

        /// <summary>What the program logged in this run.</summary>
        public static string Log()
        {
            return File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";
        }

        /// <summary>TabloKayitlari as the program creates it, with its upload thread stopped so that the test makes the calls.</summary>
        internal static TabloKayitlari Kayitlar()
        {
            var k = new TabloKayitlari();
            k.EpdkOlustur.Abort();
            return k;
        }
    }

    [CollectionDefinition("stand-ins")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }
}
