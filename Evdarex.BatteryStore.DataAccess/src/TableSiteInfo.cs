namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// Site profiles (ServiceID 0) and the copies kept with tests (table SiteInfo).
    /// </summary>
    public class TableSiteInfo
    {
        private static readonly string[] Columns = { "ServiceID", "Default", "SiteName", "CompanyName", "Street", "City",
            "Province", "Country", "PostalCode", "Phone", "Email", "Website", "CustomerMessage", "CustomerTagline", "SerialNo", "Logo" };

        public SiteInfo SelectDefaultSiteInfo()
        {
            return Sql.SelectOne<SiteInfo>("SELECT * FROM SiteInfo WHERE \"Default\" = 1 AND ServiceID = 0 ORDER BY ID");
        }

        public SiteInfo SelectByID(int id)
        {
            return Sql.SelectOne<SiteInfo>("SELECT * FROM SiteInfo WHERE ID = ?", id);
        }

        public SiteInfo SelectByServiceID(int serviceID)
        {
            return Sql.SelectOne<SiteInfo>("SELECT * FROM SiteInfo WHERE ServiceID = ?", serviceID);
        }

        /// <summary>
        /// The site profiles, not the copies kept with tests.
        /// </summary>
        public SiteInfo[] SelectAll()
        {
            return Sql.Select<SiteInfo>("SELECT * FROM SiteInfo WHERE ServiceID = 0 ORDER BY ID");
        }

        /// <summary>
        /// Sets si.ID to the new row's ID. A default site takes the default from the others.
        /// </summary>
        public bool Insert(SiteInfo si)
        {
            si.ID = Sql.Insert("SiteInfo", si, Columns);
            return si.Default ? SetDefaultSite(si.ID) : true;
        }

        public bool Update(SiteInfo si, int id)
        {
            bool res = Sql.Update("SiteInfo", "ID", id, si, Columns);
            return res && si.Default ? SetDefaultSite(id) : res;
        }

        /// <summary>
        /// Makes the site profile id the only default one. False, and no change, if there is no
        /// such profile.
        /// </summary>
        public bool SetDefaultSite(int id)
        {
            return Sql.Execute("UPDATE SiteInfo SET \"Default\" = (ID = ?) WHERE ServiceID = 0 AND EXISTS " +
                "(SELECT 1 FROM SiteInfo WHERE ID = ? AND ServiceID = 0)", id, id) > 0;
        }

        public bool DeleteByID(int id)
        {
            return Sql.Execute("DELETE FROM SiteInfo WHERE ID = ?", id) > 0;
        }
    }
}
