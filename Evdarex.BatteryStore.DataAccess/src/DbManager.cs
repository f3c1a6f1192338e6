using System;
using System.IO;
using System.Reflection;
using log4net;
using Mono.Data.Sqlite;

namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// The database file (SQLite) and the jobs done on it as a whole.
    /// </summary>
    public class DbManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The schema version that UpdateDatabase brings a database to.
        /// </summary>
        private const int CurrentVersion = 1002;

        private static DbManager _instance;
        private static string _databasePath;

        /// <summary>
        /// The database file. Setting it checks that the file exists and opens as a database, and
        /// throws EvdarexDataAccessException if not. Backslashes become the system's separator,
        /// since the native SQLite library does not map Windows paths.
        /// </summary>
        public static string DatabasePath
        {
            get { return _databasePath; }
            set
            {
                string path = value.Replace('\\', Path.DirectorySeparatorChar);
                if (!File.Exists(path))
                {
                    throw new EvdarexDataAccessException("Database file not found: " + path);
                }
                try
                {
                    using (SqliteConnection conn = Sql.Open(path))
                    using (SqliteCommand cmd = Sql.Command(conn, "SELECT COUNT(*) FROM sqlite_master", new object[0]))
                    {
                        cmd.ExecuteScalar();
                    }
                }
                catch (Exception ex)
                {
                    throw new EvdarexDataAccessException("Unable to open database " + path, ex);
                }
                _databasePath = path;
            }
        }

        public static DbManager GetInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DbManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Brings the schema from the given stored version to the current one. The caller writes
        /// the new version number afterwards. Version 1002 added the QS3 model columns.
        /// </summary>
        public void UpdateDatabase(int version)
        {
            log.Info("Updating database from version " + version + " to " + CurrentVersion);
            if (version < 1002)
            {
                Sql.Execute("ALTER TABLE BatteryModel ADD COLUMN QSMSModelString TEXT DEFAULT ' '");
                Sql.Execute("ALTER TABLE BatteryModel ADD COLUMN QSMSModelFlag INTEGER DEFAULT 0");
                Sql.Execute("ALTER TABLE Service ADD COLUMN QSMSModel INTEGER DEFAULT 0");
                Sql.Execute("ALTER TABLE Service ADD COLUMN QSMSModelInfo TEXT");
                Sql.Execute("INSERT INTO ReportTemplate (Name, Enabled) VALUES ('QSMS Model Number', 1)");
            }
        }

        /// <summary>
        /// Copies the database file into folder under a time-stamped name.
        /// </summary>
        public void BackupDatabase(string folder)
        {
            string name = Path.GetFileNameWithoutExtension(_databasePath) + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + Path.GetExtension(_databasePath);
            string backup = Path.Combine(folder.Replace('\\', Path.DirectorySeparatorChar), name);
            log.Info("Backing up database to " + backup);
            try
            {
                File.Copy(_databasePath, backup, true);
            }
            catch (Exception ex)
            {
                throw new EvdarexDataAccessException("Unable to backup database to " + backup, ex);
            }
        }

        /// <summary>
        /// Rebuilds the file without its free pages.
        /// </summary>
        public void CompactDB()
        {
            log.Info("Compacting database " + _databasePath);
            Sql.Execute("VACUUM");
        }
    }
}
