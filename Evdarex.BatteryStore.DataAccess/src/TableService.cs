/*
 * Stores and reads test records in the Service table, keyed by ServiceID. Insert and Update write
 * the Columns list by property name, UpdateNote touches only Note, and reads map each row onto a
 * ServiceRecord. Query builds its WHERE clause step by step, adding an equality test only for
 * criteria that are not blank, and binds every value in the same order as its placeholder.
 */
using System;
using System.Collections.Generic;

namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// Test records (table Service).
    /// </summary>
    public class TableService
    {
        /// <summary>
        /// ServiceID is left out because the database assigns it on insert and Update uses it only
        /// as the key.
        /// </summary>
        private static readonly string[] Columns = { "StartTime", "EndTime", "StartedOn", "Manufacturer", "BatteryModel",
            "CCode", "TestType", "TestResult", "FaultCode", "Capacity", "CapacityRating", "VoltageRating", "UserID", "Note",
            "AutoPrint", "QSMSModel", "QSMSModelInfo", "EquipmentID", "EquipmentName", "EquipmentModel", "EquipmentSerialNo",
            "EquipmentFirmware", "LastModified" };

        /// <summary>
        /// Sets record.ServiceID to the new row's ID.
        /// </summary>
        public bool Insert(ServiceRecord record)
        {
            record.ServiceID = Sql.Insert("Service", record, Columns);
            return true;
        }

        public bool UpdateNote(ServiceRecord record)
        {
            return Sql.Execute("UPDATE Service SET Note = ? WHERE ServiceID = ?", record.Note, record.ServiceID) > 0;
        }

        public bool Update(ServiceRecord record, int serviceID)
        {
            return Sql.Update("Service", "ServiceID", serviceID, record, Columns);
        }

        public bool DeleteByID(int serviceID)
        {
            return Sql.Execute("DELETE FROM Service WHERE ServiceID = ?", serviceID) > 0;
        }

        public ServiceRecord[] SelectAll()
        {
            return Sql.Select<ServiceRecord>("SELECT * FROM Service ORDER BY ServiceID");
        }

        public ServiceRecord SelectByID(int serviceID)
        {
            return Sql.SelectOne<ServiceRecord>("SELECT * FROM Service WHERE ServiceID = ?", serviceID);
        }

        /// <summary>
        /// Tests started in [from, to). A blank manufacturer, model or result means any; the others
        /// are matched without regard to case. The caller always passes 0 as the last argument,
        /// which adds no filter.
        /// </summary>
        public ServiceRecord[] Query(string manufacturer, string batteryModel, string testResult, DateTime from, DateTime to, int reserved)
        {
            // The half-open range lets back-to-back periods never count one test twice.
            string sql = "SELECT * FROM Service WHERE StartTime >= ? AND StartTime < ?";
            List<object> values = new List<object> { from, to };
            string[] names = { "Manufacturer", "BatteryModel", "TestResult" };
            string[] filters = { manufacturer, batteryModel, testResult };
            for (int i = 0; i < names.Length; i++)
            {
                // A null or all-space filter adds nothing, so " " for the model matches every
                // model.
                if (filters[i] != null && filters[i].Trim().Length > 0)
                {
                    // The column name comes from the fixed names array and only the value is
                    // bound; NOCASE lets "pass" match "PASS".
                    sql += " AND " + names[i] + " = ? COLLATE NOCASE";
                    // The trimmed text is bound, so " Pass " finds rows stored as "Pass".
                    values.Add(filters[i].Trim());
                }
            }
            return Sql.Select<ServiceRecord>(sql + " ORDER BY ServiceID", values.ToArray());
        }
    }
}
