/*
 * Checks that the default site's receipt header, once saved, is sent to a connected analyzer by
 * SetPrinterConfiguration and can be read back field by field from the analyzer itself.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Evdarex.BatteryStore.DataAccess;
using Evdarex.C5100.Communication;
using Xunit;

namespace Evdarex.BatteryStore.BL.Tests
{
    /// <summary>
    /// The C5100 Setup page's receipt header, against the analyzer stand-in (C5100_PORT) and the
    /// BL tests' shared database.
    /// </summary>
    public class PrinterSetupTests
    {
        [Fact]
        public void TheDefaultSitesReceiptHeaderIsSavedAndReachesTheAnalyzer()
        {
            // Forces the BusinessLayerTests static constructor so the shared database exists even
            // when this class runs first.
            RuntimeHelpers.RunClassConstructor(typeof(BusinessLayerTests).TypeHandle);
            SiteInformationBL sites = new SiteInformationBL();
            SiteInfo site = sites.DefaultSite;
            site.CompanyName = "Acme, Inc";
            site.City = "Springfield";
            site.Province = "IL";
            site.CustomerTagline = "Charged right";
            Assert.True(sites.SaveToDatabase(site));

            C5100Analyzer analyzer = DeviceManager.GetInstance().Add("C5100 printer setup", AnalyzerTests.Port);
            Assert.NotNull(analyzer);
            try
            {
                Assert.True(analyzer.SetPrinterConfiguration(sites.DefaultSite));
                // Reads the private _c5100 field by reflection to query the analyzer directly;
                // renaming that field breaks this test.
                Evdarex.C5100.Communication.C5100 wire = (Evdarex.C5100.Communication.C5100)typeof(C5100Analyzer)
                    .GetField("_c5100", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(analyzer);
                string text = "";
                Assert.True(wire.GetAnalyzerString(AnalyzerString.CompanyName, ref text));
                Assert.Equal("Acme, Inc", text);
                // Address2 is expected to be City and Province joined by one space.
                Assert.True(wire.GetAnalyzerString(AnalyzerString.Address2, ref text));
                Assert.Equal("Springfield IL", text);
                Assert.True(wire.GetAnalyzerString(AnalyzerString.Tagline, ref text));
                Assert.Equal("Charged right", text);
                Assert.True(wire.GetAnalyzerString(AnalyzerString.StoreID, ref text));
                Assert.Equal(site.SiteName, text);
            }
            finally
            {
                // Runs even when an assertion fails, so the port is free for the next test that
                // opens it.
                analyzer.Disconnect();
                DeviceManager.GetInstance().Remove("C5100 printer setup");
            }
        }
    }
}
