using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LordeVel.Classes;
using Xunit;
using static LordeVel.Tests.StandIns;

namespace LordeVel.Tests
{
    /// <summary>The start of the program, and the connectivity check of the upload thread.</summary>
    [Collection("stand-ins")]
    public class StartTests
    {
        private readonly StandIns _s;

        public StartTests(StandIns s)
        {
            _s = s;
        }

        /// <summary>
        /// Polls up to 200 times with 300 ms sleeps, about a minute in all. The last check runs
        /// after the loop, so a condition met during the final sleep still counts.
        /// </summary>
        private static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(300);
            return done();
        }

        private static readonly string Bin = Path.Combine(Root, "src/bin/Debug/net48");

        /// <summary>As start.sh runs it: under the build's copy of the Mono runtime named LordeVel, at a clock time if one is given.</summary>
        private static Process StartProgram(string clock = null)
        {
            // UseShellExecute has to be false, otherwise Process.Start refuses the
            // EnvironmentVariables set below.
            var start = new ProcessStartInfo(Path.Combine(Bin, "LordeVel"), "\"" + Path.Combine(Bin, "LordeVel.exe") + "\"") { UseShellExecute = false };
            if (clock != null)
            {
                // Debian's libfaketime, preloaded as its faketime command does, starts the clock at that time.
                start.EnvironmentVariables["LD_PRELOAD"] = Directory.GetDirectories("/usr/lib", "*-linux-*").Select(d => Path.Combine(d, "faketime/libfaketime.so.1")).First(File.Exists);
                start.EnvironmentVariables["FAKETIME"] = "@" + clock;
            }
            return Process.Start(start);
        }

        [Fact]
        public void Program_RunsOnceAndItsWindowStartsTheUploadCycle()
        {
            Guid ada = Guid.NewGuid();
            Exec("insert into PompaTanim (PompaID, PompaKodu) values (@p0, 'BASLA')", ada);
            // With 2 the island is expected at otomservice.asmx. The finally block puts back 1 for
            // the other tests.
            Exec("update Parametreler set Otomasyon = 2");
            Process first = StartProgram();
            try
            {
                // Gives the first instance time to start before the second is launched. The second
                // must then quit within five seconds while the first keeps running.
                Thread.Sleep(3000);
                Process second = StartProgram();
                Assert.True(second.WaitForExit(5000));
                Assert.False(first.HasExited);
                // Main waits 10 s before Form1 loads the station; its upload thread runs the cycle 10 s later.
                Assert.True(Wait(() => 1.Equals(Kontrol("PompaTanim", "PompaID", ada))));
                Assert.Equal(new[] { "BASLA", BayiId, DagiticiId, "otomservice.asmx" },
                    new[] { "pompaKodu", "dealerId", "distributorId", "Service" }.Select(c => _s.Received("PumpIslands", ada)[c]));
            }
            finally
            {
                if (!first.HasExited) first.Kill();
                Exec("update Parametreler set Otomasyon = 1");
            }
        }

        [Fact]
        public void NightlyTrim_ReplacesLogsOver10MBWithADateLine()
        {
            string logs = Path.Combine(Bin, "Logs");
            Directory.CreateDirectory(logs);
            // 10485761 bytes is one byte over 10 MiB and must be trimmed. The error log at exactly
            // 10485760 bytes must stay as it is, so the limit is strictly greater than 10 MiB.
            File.WriteAllBytes(Path.Combine(logs, "Update.txt"), new byte[10485761]);
            File.WriteAllBytes(Path.Combine(logs, "SerialPortWriterLog.txt"), new byte[10485761]);
            File.WriteAllBytes(Path.Combine(logs, "SerialPortErrorLog.txt"), new byte[10485760]);
            Process program = StartProgram("2026-12-14 03:10:00");
            try
            {
                Assert.True(Wait(() => new FileInfo(Path.Combine(logs, "SerialPortWriterLog.txt")).Length < 100));
                Assert.StartsWith("Temizlenme Tarihi = 12/14/2026 03:", File.ReadAllText(Path.Combine(logs, "Update.txt")));
                Assert.Equal(10485760, new FileInfo(Path.Combine(logs, "SerialPortErrorLog.txt")).Length);
            }
            finally
            {
                program.Kill();
            }
        }

        [Fact]
        public void Connectivity_FollowsTheServiceAndOfflineWaitsAreLogged()
        {
            Assert.True(Form1.BaglantiVarmi());
            _s.StopWeb();
            try
            {
                Assert.False(Form1.BaglantiVarmi());
                // Its EpdkOlustur thread must log E00019 while the service is down. It is aborted
                // in the finally so it does not outlive the test.
                var k = new TabloKayitlari();
                try
                {
                    Assert.True(Wait(() => Log().Contains("| E00019 | Internet Offline")));
                }
                finally
                {
                    k.EpdkOlustur.Abort();
                }
            }
            finally
            {
                _s.StartWeb();
            }
            Assert.True(Form1.BaglantiVarmi());
        }
    }
}
