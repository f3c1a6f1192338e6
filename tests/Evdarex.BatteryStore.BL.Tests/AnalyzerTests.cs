using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Evdarex.BatteryStore.BL;
using Xunit;

namespace Evdarex.BatteryStore.BL.Tests
{
    /// <summary>
    /// Against the analyzer stand-in that the README's test command starts on /dev/ttyUSB9
    /// (or C5100_PORT).
    /// </summary>
    public class AnalyzerTests
    {
        internal static readonly string Port = Environment.GetEnvironmentVariable("C5100_PORT") ?? "/dev/ttyUSB9";

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void TheAnalyzerConnectsGoesOnlineKeepsItsEquipmentIdAndDisconnects()
        {
            C5100Analyzer analyzer = DeviceManager.GetInstance().Add("C5100 test", Port);
            Assert.NotNull(analyzer);
            try
            {
                WaitFor(() => analyzer.CommStatus == OnlineStatus.Online);
                Assert.Equal(OnlineStatus.Online, analyzer.CommStatus);
                Assert.Equal("0210", analyzer.C5100Info.Firmware);

                Assert.True(analyzer.SetEquipmentID("BENCH 7"));
                string id = "";
                Assert.True(analyzer.GetEquipmentID(ref id));
                Assert.Equal("BENCH 7", id);

                // The analyzer refuses a C-code slot that doesn't exist.
                Assert.False(analyzer.SetActiveCCode(9));
            }
            finally
            {
                Assert.True(analyzer.Disconnect());
                DeviceManager.GetInstance().Remove("C5100 test");
            }
        }

        /// <summary>
        /// A second analyzer stand-in whose firmware reply ends in a space: the version is kept
        /// trimmed once the background read of the equipment info is done too.
        /// </summary>
        [Fact]
        public void AFirmwareVersionWithASpaceIsKeptTrimmed()
        {
            string start = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/C5100Analyzer/start.sh"));
            ProcessStartInfo psi = new ProcessStartInfo(start, "--fw '0200 ' --id PADDED")
                { UseShellExecute = false, RedirectStandardInput = true };
            psi.EnvironmentVariables["C5100_PORT"] = Port + "fw";
            Process device = Process.Start(psi);
            try
            {
                WaitFor(() => File.Exists(Port + "fw"));
                Thread.Sleep(1000);
                C5100Analyzer analyzer = new C5100Analyzer(Port + "fw");
                Assert.True(analyzer.Connect());
                WaitFor(() => analyzer.C5100Info.Name == "PADDED");
                Thread.Sleep(2000);
                Assert.Equal("0200", analyzer.C5100Info.Firmware);
                analyzer.Disconnect();
            }
            finally
            {
                device.Kill();
            }
        }
    }
}
