using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// Runs SQL on the database file that DbManager.DatabasePath names. Each call opens its own
    /// connection and closes it, so the file is free for copying between calls and calls may come
    /// from any thread. Values go as '?' parameters in order. Any failure is raised as
    /// EvdarexDataAccessException.
    /// </summary>
    internal static class Sql
    {
        internal static SqliteConnection Open(string path)
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + path + ";Version=3;FailIfMissing=True");
            conn.Open();
            return conn;
        }

        internal static SqliteCommand Command(SqliteConnection conn, string sql, object[] values)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            foreach (object value in values)
            {
                cmd.Parameters.Add(new SqliteParameter { Value = value ?? DBNull.Value });
            }
            return cmd;
        }

        /// <summary>
        /// Returns the number of rows changed.
        /// </summary>
        internal static int Execute(string sql, params object[] values)
        {
            try
            {
                using (SqliteConnection conn = Open(DbManager.DatabasePath))
                using (SqliteCommand cmd = Command(conn, sql, values))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new EvdarexDataAccessException("Database command failed: " + sql, ex);
            }
        }

        /// <summary>
        /// Inserts the named properties of item as columns of table and returns the new row ID.
        /// </summary>
        internal static int Insert(string table, object item, string[] columns)
        {
            string sql = string.Format("INSERT INTO {0} (\"{1}\") VALUES ({2})", table,
                string.Join("\", \"", columns), string.Join(", ", Array.ConvertAll(columns, c => "?")));
            try
            {
                using (SqliteConnection conn = Open(DbManager.DatabasePath))
                {
                    using (SqliteCommand cmd = Command(conn, sql, Values(item, columns)))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    using (SqliteCommand cmd = Command(conn, "SELECT last_insert_rowid()", new object[0]))
                    {
                        return Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new EvdarexDataAccessException("Database insert failed: " + sql, ex);
            }
        }

        /// <summary>
        /// Writes the named properties of item to the row whose key column holds id.
        /// </summary>
        internal static bool Update(string table, string key, int id, object item, string[] columns)
        {
            string sql = string.Format("UPDATE {0} SET \"{1}\" = ? WHERE {2} = ?", table,
                string.Join("\" = ?, \"", columns), key);
            List<object> values = new List<object>(Values(item, columns));
            values.Add(id);
            return Execute(sql, values.ToArray()) > 0;
        }

        /// <summary>
        /// Reads each row into a new T, setting the properties named like the columns. Returns an
        /// empty array when nothing matches.
        /// </summary>
        internal static T[] Select<T>(string sql, params object[] values) where T : new()
        {
            List<T> list = new List<T>();
            try
            {
                using (SqliteConnection conn = Open(DbManager.DatabasePath))
                using (SqliteCommand cmd = Command(conn, sql, values))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T item = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PropertyInfo pi = typeof(T).GetProperty(reader.GetName(i));
                            if (pi != null && !reader.IsDBNull(i))
                            {
                                object value = reader.GetValue(i);
                                pi.SetValue(item, pi.PropertyType == typeof(byte[]) ? value
                                    : Convert.ChangeType(value, pi.PropertyType, CultureInfo.InvariantCulture));
                            }
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new EvdarexDataAccessException("Database query failed: " + sql, ex);
            }
            return list.ToArray();
        }

        /// <summary>
        /// The first row, or null.
        /// </summary>
        internal static T SelectOne<T>(string sql, params object[] values) where T : class, new()
        {
            T[] rows = Select<T>(sql, values);
            return rows.Length > 0 ? rows[0] : null;
        }

        private static object[] Values(object item, string[] columns)
        {
            return Array.ConvertAll(columns, c => item.GetType().GetProperty(c).GetValue(item));
        }
    }
}
