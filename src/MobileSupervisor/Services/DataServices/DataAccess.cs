/*
 * Gives the service classes one way to reach a SQLite database. Open connects and, when the file
 * has no tables, runs the embedded Schema.sql script. Run executes each statement with positional
 * @pN parameters and rethrows SqliteException as DataLayerCustomException. InTransaction sets a
 * per-thread connection and transaction that Run picks up, so nested work on one thread joins the
 * outer transaction and only its owner disposes the connection. Query turns a reader into a
 * DataTable whose column types Retype can change afterwards. The other helpers build the error
 * table, check sessions and cut a sorted page out of a full result.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Access to the terminal's database. SQLite stands in for the DB2 server: the file is named by the
    /// connection string DOCKAutomationConnection, and Schema.sql is applied when the file is new.
    /// Statements take their values as parameters @p0, @p1, ... in the order given.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Read from configuration on first use unless a caller sets it first. It is not
        /// thread-static, so one value serves every thread.
        /// </summary>
        static string connectionString;
        /// <summary>
        /// Set only while InTransaction runs on this thread. Run uses it instead of opening its own
        /// connection and leaves it open for InTransaction to dispose.
        /// </summary>
        [ThreadStatic] static SqliteConnection current;
        /// <summary>
        /// Attached to each command Run builds. It is null outside a transaction, so such a command
        /// runs on its own.
        /// </summary>
        [ThreadStatic] static SqliteTransaction transaction;

        /// <summary>Timestamp format of the server's CHARUPDATETIMESTAMP columns.</summary>
        public const string TimestampFormat = "yyyy-MM-dd-HH.mm.ss.ffffff";

        public static string ConnectionString
        {
            get
            {
                // The configuration lookup happens once. A value set through the setter replaces
                // it and skips the lookup.
                if (connectionString == null)
                    connectionString = ConfigurationManager.ConnectionStrings["DOCKAutomationConnection"].ConnectionString;
                return connectionString;
            }
            set { connectionString = value; }
        }

        public static SqliteConnection Open()
        {
            try
            {
                var connection = new SqliteConnection(ConnectionString);
                connection.Open();
                using (var check = connection.CreateCommand())
                {
                    // A database with no tables at all counts as new.
                    check.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
                    // A file that already holds any table is never given the script again.
                    if (Convert.ToInt64(check.ExecuteScalar()) == 0)
                    {
                        using (var stream = typeof(DataAccess).Assembly.GetManifestResourceStream("Schema.sql"))
                        using (var reader = new StreamReader(stream))
                        {
                            // The whole script goes in as one command text, so it may hold several
                            // statements.
                            check.CommandText = reader.ReadToEnd();
                            check.ExecuteNonQuery();
                        }
                    }
                }
                return connection;
            }
            catch (SqliteException ex)
            {
                // Callers catch one exception type from the data layer, with the SQLite exception
                // kept as the inner one.
                throw new DataLayerCustomException(ex.Message, ex);
            }
        }

        /// <summary>Runs body in one transaction: every statement it makes on this thread joins it.</summary>
        public static T InTransaction<T>(Func<T> body)
        {
            // On a nested call from the same thread, the body runs inside the outer transaction,
            // which commits for both.
            if (current != null)
                return body();
            // Both using blocks assign the thread-static fields, so every Run inside body picks
            // them up. If body throws, Commit is skipped and disposing the transaction undoes its
            // statements.
            using (current = Open())
            using (transaction = current.BeginTransaction())
            {
                try
                {
                    T result = body();
                    transaction.Commit();
                    return result;
                }
                finally
                {
                    // The fields are cleared before the using blocks dispose, so later calls on
                    // this thread open their own connections again.
                    transaction = null;
                    current = null;
                }
            }
        }

        static T Run<T>(string sql, object[] args, Func<SqliteCommand, T> execute)
        {
            // Inside InTransaction the shared connection is reused. Otherwise a new one is opened,
            // with its schema check, for this one statement.
            SqliteConnection connection = current ?? Open();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.Transaction = transaction;
                    // Binding is positional: args[0] binds @p0, args[1] binds @p1, and so on. A
                    // statement may use the same name more than once, as EnsureSlots does with
                    // @p0.
                    for (int i = 0; i < args.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, ToDb(args[i]));
                    return execute(command);
                }
            }
            catch (SqliteException ex)
            {
                throw new DataLayerCustomException(ex.Message, ex);
            }
            finally
            {
                // Only a connection opened here is closed. The transaction's connection belongs to
                // InTransaction.
                if (current == null)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// null becomes SQL NULL. A DateTime becomes text in TimestampFormat, so it compares like
        /// the stored timestamp strings.
        /// </summary>
        static object ToDb(object value)
        {
            if (value == null)
                return DBNull.Value;
            if (value is DateTime)
                return ((DateTime)value).ToString(TimestampFormat, CultureInfo.InvariantCulture);
            return value;
        }

        public static int Execute(string sql, params object[] args)
        {
            return Run(sql, args, c => c.ExecuteNonQuery());
        }

        /// <summary>Runs an INSERT and returns the new row's ID.</summary>
        public static long Insert(string sql, params object[] args)
        {
            return Run(sql, args, c =>
            {
                c.ExecuteNonQuery();
                // This uses the same command and connection, so last_insert_rowid reports the row
                // just inserted. The parameters are cleared because the second statement has none.
                c.CommandText = "SELECT last_insert_rowid()";
                c.Parameters.Clear();
                return Convert.ToInt64(c.ExecuteScalar());
            });
        }

        public static object Scalar(string sql, params object[] args)
        {
            return Run(sql, args, c =>
            {
                object value = c.ExecuteScalar();
                // Callers test only for null: a NULL value is mapped here, and a query with no row
                // already yields null.
                return value == DBNull.Value ? null : value;
            });
        }

        /// <summary>
        /// Returns the rows as a table. A column's type is Int64, Double or String as the server declares it
        /// (or as its values show, for computed columns); use Retype for the types the pages read.
        /// </summary>
        public static DataTable Query(string sql, params object[] args)
        {
            return Run(sql, args, c =>
            {
                using (var reader = c.ExecuteReader())
                {
                    // Rows are buffered first because ColumnType needs the values when the
                    // declared type does not settle a column.
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i), ColumnType(reader.GetDataTypeName(i), rows.Select(r => r[i])));
                    foreach (var values in rows)
                        table.Rows.Add(values);
                    return table;
                }
            });
        }

        /// <summary>
        /// A declared affinity wins. Otherwise the column takes the single CLR type its non-null
        /// values share. A mix of only Int64 and Double becomes Double (for example 3 and 2.5). No
        /// non-null value at all gives String, and any other mix gives Object.
        /// </summary>
        static Type ColumnType(string declared, IEnumerable<object> values)
        {
            // Computed columns can report a null or unlisted declared type and fall through to the
            // values.
            switch ((declared ?? "").ToUpperInvariant())
            {
                case "INTEGER": return typeof(long);
                case "REAL": return typeof(double);
                case "TEXT": return typeof(string);
            }
            var types = values.Where(v => v != DBNull.Value).Select(v => v.GetType()).Distinct().ToList();
            if (types.Count == 1)
                return types[0];
            if (types.Count == 2 && types.Contains(typeof(long)) && types.Contains(typeof(double)))
                return typeof(double);
            return types.Count == 0 ? typeof(string) : typeof(object);
        }

        /// <summary>Gives the named columns the CLR type that the pages read them as, in place.</summary>
        public static DataTable Retype(DataTable table, Type type, params string[] columns)
        {
            foreach (string name in columns)
            {
                DataColumn old = table.Columns[name];
                // The typed copy needs a name different from the old column while both exist. It
                // takes the real name once the old column is gone.
                var typed = new DataColumn(old.ColumnName + "\u0001", type);
                table.Columns.Add(typed);
                foreach (DataRow row in table.Rows)
                    row[typed] = row[old] == DBNull.Value ? DBNull.Value : ConvertValue(row[old], type);
                int ordinal = old.Ordinal;
                table.Columns.Remove(old);
                typed.ColumnName = name;
                // The column returns to its old position, so code that reads columns by index
                // still finds it.
                typed.SetOrdinal(ordinal);
            }
            return table;
        }

        static object ConvertValue(object value, Type type)
        {
            // Timestamps are held as text in the server form, so they are parsed rather than
            // changed by type.
            if (type == typeof(DateTime))
                return ParseTimestamp(value.ToString());
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A new server timestamp, in the CHARUPDATETIMESTAMP form.</summary>
        public static string Timestamp()
        {
            // Uses local time in the same fixed-width form the UPDATETIMESTAMP columns hold.
            return DateTime.Now.ToString(TimestampFormat, CultureInfo.InvariantCulture);
        }

        public static DateTime ParseTimestamp(string text)
        {
            DateTime value;
            // Server-form text, such as a value from Timestamp(), is parsed first. Anything else
            // falls back to a general invariant parse, which throws if the text is not a date.
            if (DateTime.TryParseExact(text, TimestampFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The error table every page reads: Rows[0] holds CODE and HELPMESSAGE. Sets status "Y".</summary>
        public static DataTable Error(out string status, string code, string helpMessage)
        {
            // "Y" tells the page that the call failed and that the returned table is the error.
            status = "Y";
            var table = new DataTable();
            table.Columns.Add("CODE");
            table.Columns.Add("HELPMESSAGE");
            table.Rows.Add(code, helpMessage);
            return table;
        }

        /// <summary>FMA0003 unless the session id names an open session.</summary>
        public static bool ValidSession(LoginType login)
        {
            // A null login or session id is refused before any query. COUNT(*) comes back as long,
            // and the pattern match gives false for any other result.
            return login != null && login.Sessionid != null
                && Scalar("SELECT COUNT(*) FROM SESSION WHERE ID = @p0 AND ISACTIVE = 'Y'", login.Sessionid) is long count && count > 0;
        }

        public static DataTable SessionError(out string status)
        {
            return Error(out status, "FMA0003", "Session no longer valid.");
        }

        /// <summary>
        /// Sorts the rows by sortColumn (when the table has it) and keeps the page that starts at startRow
        /// (1-based; 0 is taken as 1). total is the count over all pages.
        /// </summary>
        public static DataTable Page(DataTable all, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total)
        {
            // total counts every row before paging.
            total = all.Rows.Count;
            DataView view = all.DefaultView;
            // A sort column the table lacks is ignored, and the current order is kept. The lookup
            // ignores case, and the stored name in brackets is what goes into the sort.
            if (!string.IsNullOrEmpty(sortColumn) && all.Columns.Contains(sortColumn))
                view.Sort = "[" + all.Columns[sortColumn].ColumnName + "] " + (string.Equals(sortDirection, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC");
            // Clone copies the columns only, so the page starts empty with the same shape.
            DataTable page = all.Clone();
            // A startRow of 1 or lower skips nothing. For example, startRow 21 with pageSize 10
            // imports view rows 20 to 29 (0-based), or fewer if the view ends first.
            int skip = Math.Max(startRow, 1) - 1;
            for (int i = skip; i < view.Count && i < skip + pageSize; i++)
                page.ImportRow(view[i].Row);
            return page;
        }
    }
}
