/*
 * Reads and writes the Manufacturer table through Sql, which fills same-named properties from
 * result columns; only Name is written, while ID is assigned by the database.
 */
namespace Evdarex.BatteryStore.DataAccess
{
    public class TableManufacturer
    {
        public Manufacturer SelectByID(int id)
        {
            return Sql.SelectOne<Manufacturer>("SELECT * FROM Manufacturer WHERE ID = ?", id);
        }

        public Manufacturer[] SelectAll()
        {
            return Sql.Select<Manufacturer>("SELECT * FROM Manufacturer ORDER BY ID");
        }

        /// <summary>
        /// Sets mi.ID to the new row's ID.
        /// </summary>
        public bool Insert(Manufacturer mi)
        {
            // Sql.Insert throws on failure, so reaching the return means the row was added.
            mi.ID = Sql.Insert("Manufacturer", mi, new[] { "Name" });
            return true;
        }

        public bool Update(Manufacturer mi, int id)
        {
            return Sql.Update("Manufacturer", "ID", id, mi, new[] { "Name" });
        }
    }
}
