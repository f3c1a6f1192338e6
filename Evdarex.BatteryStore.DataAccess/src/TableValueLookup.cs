namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// Named integer values such as "DbVersion" (table ValueLookup).
    /// </summary>
    public class TableValueLookup
    {
        /// <summary>
        /// Throws EvdarexDataAccessException when the name has no value.
        /// </summary>
        public int SelectByFieldName(string fieldName)
        {
            ValueRow row = Sql.SelectOne<ValueRow>("SELECT DataValue FROM ValueLookup WHERE FieldName = ?", fieldName);
            if (row == null)
            {
                throw new EvdarexDataAccessException("No value stored for " + fieldName);
            }
            return row.DataValue;
        }

        public bool Update(string fieldName, int value)
        {
            return Sql.Execute("INSERT OR REPLACE INTO ValueLookup (FieldName, DataValue) VALUES (?, ?)", fieldName, value) > 0;
        }

        private class ValueRow
        {
            public int DataValue { get; set; }
        }
    }
}
