using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Evdarex.BatteryStore.UI.Tests
{
    /// <summary>
    /// What the UI tests share: a database made from the shipped schema, and reaching the
    /// screens' private parts.
    /// </summary>
    static class UiTest
    {
        /// <summary>
        /// The analyzer stand-in that the README's test command starts on /dev/ttyUSB9 (or C5100_PORT).
        /// </summary>
        internal static readonly string Port = Environment.GetEnvironmentVariable("C5100_PORT") ?? "/dev/ttyUSB9";

        /// <summary>
        /// Runs the sqlite3 shell on the database file; returns its exit code.
        /// </summary>
        internal static int Sqlite(string db, string args)
        {
            Process p = Process.Start(new ProcessStartInfo("sqlite3", "\"" + db + "\" " + args) { UseShellExecute = false });
            p.WaitForExit();
            return p.ExitCode;
        }

        /// <summary>
        /// Makes the database from the schema that ships with the data layer.
        /// </summary>
        internal static int CreateDatabase(string db)
        {
            return Sqlite(db, "\".read '" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BatteryStore.sql") + "'\"");
        }

        /// <summary>
        /// A new database made from the schema in the temporary folder; returns its path.
        /// </summary>
        internal static string NewDatabase(string name)
        {
            string db = Path.Combine(Path.GetTempPath(), name);
            File.Delete(db);
            if (CreateDatabase(db) != 0) throw new InvalidOperationException("sqlite3 failed on " + db);
            return db;
        }

        /// <summary>
        /// A private field's value, or the result of calling a private method with args.
        /// </summary>
        internal static object Member(object o, string name, params object[] args)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = o.GetType().GetField(name, flags);
            return field != null ? field.GetValue(o) : o.GetType().GetMethod(name, flags).Invoke(o, args);
        }
    }
}
