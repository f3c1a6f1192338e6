/*
 * Reads and writes battery model rows. Every select joins Manufacturer, so each BatteryModel also
 * gets the maker's name in ManufacturerName; with no matching maker, that property keeps its
 * initial value because Sql.Select skips nulls. Full inserts and updates write the fourteen
 * Columns by property name, and each single-field update writes one field plus LastModified.
 */
using System.Data;
using Mono.Data.Sqlite;

namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// The battery model catalogue (table BatteryModel). Queries fill ManufacturerName.
    /// </summary>
    public class TableModel
    {
        /// <summary>
        /// The alias makes the maker's Name land on ManufacturerName, because Sql.Select pairs
        /// column names with property names.
        /// </summary>
        private const string SelectSql = "SELECT m.*, f.Name AS ManufacturerName FROM BatteryModel m " +
            "LEFT JOIN Manufacturer f ON f.ID = m.ManufacturerID";
        /// <summary>
        /// ID is absent because the database assigns it. ManufacturerName is absent because it
        /// exists only through the join.
        /// </summary>
        private static readonly string[] Columns = { "ModelName", "ManufacturerID", "CCode", "CCodeDefault", "Rating",
            "Voltage", "Chemistry", "Description", "Alias", "C7Adapter", "Favorite", "QSMSModelString", "QSMSModelFlag", "LastModified" };

        public DataTable SchemaTable
        {
            get
            {
                try
                {
                    using (SqliteConnection conn = Sql.Open(DbManager.DatabasePath))
                    using (SqliteCommand cmd = Sql.Command(conn, "SELECT * FROM BatteryModel", new object[0]))
                    using (SqliteDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
                    {
                        // SchemaOnly returns column information without reading rows. The table is
                        // returned before the reader and the connection are disposed.
                        return reader.GetSchemaTable();
                    }
                }
                catch (System.Exception ex)
                {
                    throw new EvdarexDataAccessException("Unable to read the battery model schema", ex);
                }
            }
        }

        public BatteryModel SelectByID(int id)
        {
            return Sql.SelectOne<BatteryModel>(SelectSql + " WHERE m.ID = ?", id);
        }

        public BatteryModel SelectByModelName(string modelName)
        {
            // With no ORDER BY, when several models share a name the first row SQLite hands back
            // is taken.
            return Sql.SelectOne<BatteryModel>(SelectSql + " WHERE m.ModelName = ?", modelName);
        }

        public BatteryModel[] SelectAll()
        {
            return Sql.Select<BatteryModel>(SelectSql + " ORDER BY m.ID");
        }

        /// <summary>
        /// Sets mi.ID to the new row's ID.
        /// </summary>
        public bool Insert(BatteryModel mi)
        {
            mi.ID = Sql.Insert("BatteryModel", mi, Columns);
            return true;
        }

        public bool Update(BatteryModel mi, int id)
        {
            return Sql.Update("BatteryModel", "ID", id, mi, Columns);
        }

        public bool UpdateFavorite(BatteryModel mi)
        {
            return Sql.Update("BatteryModel", "ID", mi.ID, mi, new[] { "Favorite", "LastModified" });
        }

        public bool UpdateAliasName(BatteryModel mi)
        {
            return Sql.Update("BatteryModel", "ID", mi.ID, mi, new[] { "Alias", "LastModified" });
        }

        public bool UpdateDescription(BatteryModel mi)
        {
            return Sql.Update("BatteryModel", "ID", mi.ID, mi, new[] { "Description", "LastModified" });
        }

        public bool DeleteByID(int id)
        {
            return Sql.Execute("DELETE FROM BatteryModel WHERE ID = ?", id) > 0;
        }
    }
}
