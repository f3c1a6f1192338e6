using System;
using System.Linq;
using System.Reflection;

namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// Manufacturer lookups and saves. The table object and the list from GetAll are static, so all
    /// instances share them.
    /// </summary>
    [Serializable]
    public class ManufacturerBL : IDisposable
    {
        
        #region Constants

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        #region Database Table Members
        private static DataAccess.TableManufacturer _singleton = null;

        /// <summary>
        /// Gets the singleton instance of the data table component
        /// </summary>
        /// <value>Returns an instance of the TableManufacturer object</value>
        private static DataAccess.TableManufacturer Table
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new DataAccess.TableManufacturer();
                }
                return _singleton;
            }
        }
        #endregion
        #region Public Methods
		public DataAccess.Manufacturer GetManufacturer(int id)
		{

            DataAccess.Manufacturer mi = Table.SelectByID(id);
            return mi;
		}

        /// <summary>
        /// Matches Name exactly and case-sensitively against the cached list and returns the first
        /// match. Returns null if nothing matches or the list is null.
        /// </summary>
        public DataAccess.Manufacturer GetManufacturer(string name)
        {
            DataAccess.Manufacturer[] mfgs = GetAll();
            if (mfgs != null)
            {
                for (int i = 0; i < mfgs.Length; i++)
                {
                    if (mfgs[i].Name == name)
                    {
                        return mfgs[i];
                    }
                }
            }

            return null;
        
        }

        /// <summary>
        /// Loads all manufacturers on the first call, then returns the same cached array until a
        /// save clears it.
        /// </summary>
        public DataAccess.Manufacturer[] GetAll()
		{
            if (_manufacturers == null)
            {
                _manufacturers = Table.SelectAll();
            }
            return _manufacturers;
		}
        private static DataAccess.Manufacturer[] _manufacturers = null;
        public bool SaveToDatabase(DataAccess.Manufacturer mi )
        {
            try
            {
            // An ID of zero or less marks a new record. Inserts and updates both clear the cached
            // list.
            if (mi.ID <= 0)
            {
                Table.Insert(mi);
                // next time get will get all manufacturers from the table
                _manufacturers = null;
            }
            else
            {
                Table.Update(mi, mi.ID);
                _manufacturers = null;
            }
            return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to save manufacturer info to database", ex);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Clears the shared table object for every instance, and the next access creates a new
        /// one. The cached manufacturer list is kept.
        /// </summary>
        public void Dispose()
        {
            _singleton = null;
        }
    }
}
