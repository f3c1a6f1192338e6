namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// The service report's rows, in report order (table ReportTemplate).
    /// </summary>
    public class TableReportTemplate
    {
        public ReportField[] SelectAll()
        {
            return Sql.Select<ReportField>("SELECT Name, Enabled FROM ReportTemplate ORDER BY ID");
        }

        public bool Update(ReportField field)
        {
            return Sql.Execute("UPDATE ReportTemplate SET Enabled = ? WHERE Name = ?", field.Enabled, field.Name) > 0;
        }
    }
}
