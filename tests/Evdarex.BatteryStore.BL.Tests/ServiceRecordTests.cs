/*
 * Checks that deleting a service record also removes the site copy saved under its ServiceID,
 * while the site it was copied from stays.
 */
using System;
using System.Runtime.CompilerServices;
using Evdarex.BatteryStore.DataAccess;
using Xunit;

namespace Evdarex.BatteryStore.BL.Tests
{
    /// <summary>
    /// Works on the database that BusinessLayerTests makes.
    /// </summary>
    public class ServiceRecordTests
    {
        /// <summary>
        /// Forces the BusinessLayerTests static constructor so this class works on the same
        /// database whichever class runs first.
        /// </summary>
        static ServiceRecordTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(BusinessLayerTests).TypeHandle);
        }

        [Fact]
        public void DeletingARecordRemovesItsSiteCopyButNotTheSite()
        {
            ServiceRecordManager srm = ServiceRecordManager.GetManager();
            ServiceRecord rec = new ServiceRecord { StartTime = DateTime.Now, EndTime = DateTime.Now, TestType = "Test", TestResult = "Good Battery" };
            Assert.True(srm.Insert(rec));
            SiteInformationBL sites = new SiteInformationBL();
            SiteInfo si = sites.GetSiteInfo(sites.DefaultSite.ID);
            // ID -1 saves a new site row and ServiceID ties it to the record, as the report test
            // does for its site copy.
            si.ID = -1;
            si.ServiceID = rec.ServiceID;
            si.Default = false;
            Assert.True(sites.SaveToDatabase(si));
            Assert.NotNull(srm.GetSiteInfo(rec.ServiceID));

            Assert.True(srm.Delete(rec.ServiceID));
            Assert.Null(srm.GetServiceRecordByID(rec.ServiceID));
            Assert.Null(srm.GetSiteInfo(rec.ServiceID));
            Assert.NotNull(sites.GetSiteInfo(sites.DefaultSite.ID));
            // A second delete of the same ID returns false.
            Assert.False(srm.Delete(rec.ServiceID));
        }
    }
}
