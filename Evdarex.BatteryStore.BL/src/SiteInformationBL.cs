/*
 * Reads and writes site records through a TableSiteInfo data component and caches the default
 * site. The cache is a static field shared by all instances. The DefaultSite getter fills it on
 * demand, and it is cleared after a default site is saved, after a successful SetDefaultSite and
 * after a successful delete, so the next read queries the table again. The write methods catch
 * exceptions, log them and return false.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Evdarex.BatteryStore.BL
{
    [Serializable]
    public class SiteInformationBL 
    {

        #region Constants

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        #region Public Properties
		/// <summary>
		/// Static, so every instance sees the same cached default; null means not yet loaded or
		/// cleared by a write.
		/// </summary>
		private static DataAccess.SiteInfo _defaultSite;
		public DataAccess.SiteInfo DefaultSite
		{
            get
            {
                // If the table has no default site, the cache stays null and every read queries
                // the table again.
                if (_defaultSite == null)
                {
                    GetDefaultSiteInfo();
                }
                return _defaultSite;
            }
            set
            {
                // A value set here is returned until one of the write methods clears it.
                _defaultSite = value;
            }
		}

		#endregion
        #region Database Table Members
        /// <summary>
        /// Unlike the cached default, each instance creates its own table component on first use.
        /// </summary>
        private DataAccess.TableSiteInfo _table = null;

        /// <summary>
        /// Gets the instance of the data table component
        /// </summary>
        /// <value>Returns an instance of the TableSiteInfo object</value>
        private DataAccess.TableSiteInfo Table
        {
            get
            {
                if (_table == null)
                {
                    _table = new DataAccess.TableSiteInfo();
                }
                return _table;
            }
        }
        #endregion
        #region Internal Methods
		private bool GetDefaultSiteInfo()
		{
			DataAccess.SiteInfo si = Table.SelectDefaultSiteInfo();
			if (si != null)
			{
				_defaultSite = si;
				return true;
			}
			return false;
		}
        #endregion
        #region Public Methods
		public DataAccess.SiteInfo GetSiteInfo(int siteID)
		{

			DataAccess.SiteInfo si = Table.SelectByID(siteID);
			return si;
		}

		public  DataAccess.SiteInfo GetSiteInfoByServiceID(int serviceID)
		{

			DataAccess.SiteInfo si = Table.SelectByServiceID(serviceID);
			return si;
		}


        public DataAccess.SiteInfo[] GetAllSitesInfo()
		{
            DataAccess.SiteInfo[] sites = Table.SelectAll();
			return sites;
		}

		public  bool LoadFromFile(
			string filename,
			ServiceReportBL.ExportFormat format )
		{
			
			return false;
		}


		public  bool ExportToFile(
			string filename,
			ServiceReportBL.ExportFormat format )
		{
			
			return false;
		}


		public  bool Validate(DataAccess.SiteInfo si )
		{
		
			return false;
		}

        public bool SaveToDatabase(DataAccess.SiteInfo si )
        {
			bool res = false;
            try
            {
				// An ID of zero or less inserts a new row; otherwise the row with that ID is
				// updated. Either way the table's result is returned.
				if (si.ID <= 0)
				{
					 res = Table.Insert(si);
				}
				else
				{
					 res = Table.Update(si, si.ID);
				}
				// the default site might have changed. 
				if (si.Default)
				{
					_defaultSite = null;
				}
                return res;
            }
            catch (Exception ex)
            {
                log.Error("Unable to save site info to database", ex);
                return false;
            }
           
        }
		public bool SetDefaultSite(int id)
		{
			try
			{
				bool res = Table.SetDefaultSite(id);
				if (res)
				{ 
					// Cleared only when the table reports success, so the next DefaultSite read
					// picks up the new default.
					_defaultSite = null;
				}
				return res;
			}
			catch (Exception ex)
			{
				log.Error("Unable to set default site info to database", ex);
				return false;
			}
		}

		public bool DeleteSite(int id)
		{
			try
			{
				bool res = Table.DeleteByID (id);
				// The deleted site may be the cached default; the next DefaultSite read reloads it.
				if (res) _defaultSite = null;
				return res;

			}
			catch (Exception ex)
			{
				log.Error ("Unable to delete site info from database", ex);
				return false;
			}
		}
		#endregion
    }

}
