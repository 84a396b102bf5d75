// Stand-in for SQLite.Net-PCL (not served by any registry), built on Microsoft.Data.Sqlite.
// Values are bound as SQLite.Net-PCL binds them: enums and booleans as integers, TimeSpan as ticks,
// Guid as text, DateTime as UTC ticks (or UTC text when storeDateTimeAsTicks is false), read back as
// DateTimeKind.Utc. Each "?" outside quotes in SQL text is the next positional argument.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using SQLite.Net.Interop;

namespace SQLite.Net
{
    /// <summary>
    /// A connection to one SQLite database file, mapping classes onto tables.
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        private readonly SqliteConnection _database;
        private bool _inTransaction;

        public SQLiteConnection(ISQLitePlatform platform, string databasePath, bool storeDateTimeAsTicks = true)
        {
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
            // No pooling: after Close the file is really closed, so it can be deleted and reopened.
            var builder = new SqliteConnectionStringBuilder { DataSource = databasePath, Pooling = false };
            _database = new SqliteConnection(builder.ToString());
            _database.Open();
        }

        public string DatabasePath { get; }
        public bool StoreDateTimeAsTicks { get; }

        #region Tables

        /// <summary>
        /// Creates the table and its indexes if missing; adds the columns an existing table lacks.
        /// </summary>
        public void CreateTable<T>() where T : class
        {
            var map = TableMapping.Get(typeof(T));
            var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var command = Prepare("PRAGMA table_info(\"" + map.TableName + "\")", null))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    existing.Add(reader.GetString(1));
                }
            }
            if (existing.Count == 0)
            {
                Execute("CREATE TABLE IF NOT EXISTS \"" + map.TableName + "\" ("
                        + string.Join(", ", map.Columns.Select(c => Declaration(c, true))) + ")");
            }
            foreach (var column in map.Columns.Where(c => existing.Count > 0 && !existing.Contains(c.Name)))
            {
                Execute("ALTER TABLE \"" + map.TableName + "\" ADD COLUMN " + Declaration(column, false));
            }
            foreach (var index in map.Indexes)
            {
                Execute("CREATE " + (index.Unique ? "UNIQUE " : "") + "INDEX IF NOT EXISTS \"" + index.Name + "\" ON \""
                        + map.TableName + "\" (" + string.Join(", ", index.Columns.Select(c => "\"" + c + "\"")) + ")");
            }
        }

        public int DropTable<T>() where T : class => Execute("DROP TABLE IF EXISTS \"" + TableMapping.Get(typeof(T)).TableName + "\"");

        #endregion

        #region Rows

        /// <summary>
        /// Inserts the row into the table of its runtime type; an auto-increment key is left to SQLite
        /// and then set on the object. Returns the number of rows added (0 for null).
        /// </summary>
        public int Insert(object item) => Insert(item, false);

        /// <summary>
        /// INSERT OR REPLACE with every column; an auto-increment key still at its default is left to
        /// SQLite as in Insert.
        /// </summary>
        public int InsertOrReplace(object item) => Insert(item, true);

        public int InsertAll(IEnumerable items) => Each(items, Insert);

        /// <summary>
        /// Updates every column of the row with the object's primary key. Returns the rows changed.
        /// </summary>
        public int Update(object item)
        {
            if (item == null)
            {
                return 0;
            }
            var map = TableMapping.Get(item.GetType());
            var key = map.RequirePrimaryKey();
            var columns = map.Columns.Where(c => c != key).ToList();
            if (columns.Count == 0)
            {
                return 0;
            }
            var args = columns.Select(c => c.GetValue(item)).Concat(new[] { key.GetValue(item) }).ToArray();
            return Execute("UPDATE \"" + map.TableName + "\" SET " + string.Join(", ", columns.Select(c => "\"" + c.Name + "\" = ?"))
                           + " WHERE \"" + key.Name + "\" = ?", args);
        }

        public int UpdateAll(IEnumerable items) => Each(items, Update);

        /// <summary>
        /// Deletes the row with the object's primary key.
        /// </summary>
        public int Delete(object item)
        {
            var map = TableMapping.Get(item.GetType());
            return DeleteByKey(map, map.RequirePrimaryKey().GetValue(item));
        }

        public int Delete<T>(object primaryKey) where T : class => DeleteByKey(TableMapping.Get(typeof(T)), primaryKey);

        public int DeleteAll<T>() where T : class => Execute("DELETE FROM \"" + TableMapping.Get(typeof(T)).TableName + "\"");

        /// <summary>
        /// The row with this primary key, or null.
        /// </summary>
        public T Find<T>(object primaryKey) where T : class => (T)Find(typeof(T), primaryKey);

        public TableQuery<T> Table<T>() where T : class => new TableQuery<T>(this, null);

        #endregion

        #region SQL

        /// <summary>
        /// Runs the SQL and maps each result column onto the property of the same name (ignoring case).
        /// </summary>
        public List<T> Query<T>(string sql, params object[] args) where T : class
            => Query(TableMapping.Get(typeof(T)), sql, args).Cast<T>().ToList();

        public int Execute(string sql, params object[] args)
        {
            using (var command = Prepare(sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row converted to T; default(T) for no row or NULL.
        /// </summary>
        public T ExecuteScalar<T>(string sql, params object[] args)
        {
            var value = Scalar(typeof(T), sql, args);
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Runs the action in a transaction, rolled back if it throws. A nested call joins the
        /// transaction already running.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            if (_inTransaction)
            {
                action();
                return;
            }
            Execute("BEGIN");
            _inTransaction = true;
            try
            {
                action();
                Execute("COMMIT");
            }
            catch
            {
                try
                {
                    Execute("ROLLBACK");
                }
                catch (SqliteException)
                {
                    // SQLite has already rolled back.
                }
                throw;
            }
            finally
            {
                _inTransaction = false;
            }
        }

        public void Close() => _database.Close();

        public void Dispose() => _database.Dispose();

        #endregion

        #region Internals

        internal object Find(Type type, object primaryKey)
        {
            var map = TableMapping.Get(type);
            return Query(map, "SELECT * FROM \"" + map.TableName + "\" WHERE \"" + map.RequirePrimaryKey().Name + "\" = ? LIMIT 1",
                         new[] { primaryKey }).FirstOrDefault();
        }

        internal List<object> Query(TableMapping map, string sql, object[] args)
        {
            var result = new List<object>();
            using (var command = Prepare(sql, args))
            using (var reader = command.ExecuteReader())
            {
                var columns = new TableColumn[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    map.ColumnsByName.TryGetValue(reader.GetName(i), out columns[i]);
                }
                while (reader.Read())
                {
                    var item = Activator.CreateInstance(map.Type, true);
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (columns[i] != null)
                        {
                            columns[i].Property.SetValue(item, Read(reader, i, columns[i].Property.PropertyType));
                        }
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        private object Scalar(Type type, string sql, object[] args)
        {
            using (var command = Prepare(sql, args))
            using (var reader = command.ExecuteReader())
            {
                return reader.Read() && reader.FieldCount > 0 ? Read(reader, 0, type) : null;
            }
        }

        private int Insert(object item, bool replace)
        {
            if (item == null)
            {
                return 0;
            }
            var map = TableMapping.Get(item.GetType());
            var key = map.PrimaryKey;
            bool keyBySqlite = key != null && key.IsAutoIncrement && (!replace || IsDefault(key.GetValue(item)));
            var columns = map.Columns.Where(c => !(keyBySqlite && c == key)).ToList();
            string verb = replace ? "INSERT OR REPLACE INTO \"" : "INSERT INTO \"";
            string sql = columns.Count == 0
                ? verb + map.TableName + "\" DEFAULT VALUES"
                : verb + map.TableName + "\" (" + string.Join(", ", columns.Select(c => "\"" + c.Name + "\""))
                  + ") VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")";
            int count = Execute(sql, columns.Select(c => c.GetValue(item)).ToArray());
            if (keyBySqlite)
            {
                key.Property.SetValue(item, Scalar(key.Property.PropertyType, "SELECT last_insert_rowid()", null));
            }
            return count;
        }

        /// <summary>
        /// Writes each item in one transaction; returns the rows changed.
        /// </summary>
        private int Each(IEnumerable items, Func<object, int> write)
        {
            int count = 0;
            RunInTransaction(() =>
            {
                foreach (var item in items)
                {
                    count += write(item);
                }
            });
            return count;
        }

        private int DeleteByKey(TableMapping map, object primaryKey)
            => Execute("DELETE FROM \"" + map.TableName + "\" WHERE \"" + map.RequirePrimaryKey().Name + "\" = ?", primaryKey);

        private string Declaration(TableColumn column, bool withKey)
        {
            var type = TableMapping.SqlType(column.Property.PropertyType, StoreDateTimeAsTicks);
            var key = withKey && column.IsPrimaryKey ? " PRIMARY KEY" + (column.IsAutoIncrement ? " AUTOINCREMENT" : "") : "";
            var notNull = withKey && (column.IsPrimaryKey || column.IsNotNull) ? " NOT NULL" : "";
            return "\"" + column.Name + "\" " + type + key + notNull;
        }

        /// <summary>
        /// A command whose "?" placeholders (outside quotes) become $p1, $p2, … bound to the args.
        /// </summary>
        private SqliteCommand Prepare(string sql, object[] args)
        {
            var text = new StringBuilder(sql.Length + 16);
            char quote = '\0';
            int count = 0;
            foreach (char c in sql)
            {
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    quote = ']';
                }
                else if (c == '?')
                {
                    text.Append("$p").Append(++count);
                    continue;
                }
                text.Append(c);
            }
            var command = _database.CreateCommand();
            command.CommandText = text.ToString();
            for (int i = 0; args != null && i < args.Length; i++)
            {
                command.Parameters.AddWithValue("$p" + (i + 1), ToDatabase(args[i]));
            }
            return command;
        }

        private object ToDatabase(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture);
                case bool b: return b ? 1L : 0L;
                case TimeSpan t: return t.Ticks;
                case Guid g: return g.ToString();
                case decimal m: return (double)m;
                case DateTime d:
                    return StoreDateTimeAsTicks
                        ? (object)d.ToUniversalTime().Ticks
                        : d.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                default: return value;
            }
        }

        /// <summary>
        /// Reads column i as the given type, converting the way SQLite does (a real read as an
        /// integer is truncated); NULL gives null, or the default of a non-nullable value type.
        /// </summary>
        private static object Read(SqliteDataReader reader, int i, Type type)
        {
            var u = Nullable.GetUnderlyingType(type) ?? type;
            if (reader.IsDBNull(i))
            {
                return type.IsValueType && u == type ? Activator.CreateInstance(type) : null;
            }
            var raw = reader.GetValue(i);
            var invariant = CultureInfo.InvariantCulture;
            return u == typeof(string) ? reader.GetString(i)
                : u == typeof(DateTime) && raw is string text
                    ? DateTime.Parse(text, invariant, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal)
                : u == typeof(DateTime) ? new DateTime(reader.GetInt64(i), DateTimeKind.Utc)
                : u.IsEnum ? (raw is string name ? Enum.Parse(u, name) : Enum.ToObject(u, reader.GetInt64(i)))
                : u == typeof(bool) ? reader.GetInt64(i) != 0
                : u == typeof(TimeSpan) ? new TimeSpan(reader.GetInt64(i))
                : u == typeof(Guid) ? Guid.Parse(reader.GetString(i))
                : u == typeof(double) || u == typeof(float) || u == typeof(decimal) ? Convert.ChangeType(reader.GetDouble(i), u, invariant)
                : u.IsPrimitive ? Convert.ChangeType(reader.GetInt64(i), u, invariant)
                : u.IsInstanceOfType(raw) ? raw : Convert.ChangeType(raw, u, invariant);
        }

        private static bool IsDefault(object value) => value == null || value.Equals(Activator.CreateInstance(value.GetType()));

        #endregion
    }

    /// <summary>
    /// The path of a database and how it stores DateTime values.
    /// </summary>
    public class SQLiteConnectionString
    {
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks)
        {
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
        }

        public string DatabasePath { get; }
        public bool StoreDateTimeAsTicks { get; }
    }

    /// <summary>
    /// A connection shared by async callers: their operations run one at a time, in the order they
    /// were called, on the thread pool, each holding Lock().
    /// </summary>
    public class SQLiteConnectionWithLock : SQLiteConnection
    {
        private readonly object _lockPoint = new object();
        private readonly object _queueLock = new object();
        private Task _tail = Task.CompletedTask;

        public SQLiteConnectionWithLock(ISQLitePlatform platform, SQLiteConnectionString connectionString)
            : base(platform, connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks)
        {
        }

        /// <summary>
        /// Holds the connection for the caller until the result is disposed.
        /// </summary>
        public IDisposable Lock() => new LockHolder(_lockPoint);

        internal Task<T> Enqueue<T>(Func<T> work)
        {
            lock (_queueLock)
            {
                var task = _tail.ContinueWith(_ =>
                {
                    using (Lock())
                    {
                        return work();
                    }
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
                _tail = task;
                return task;
            }
        }

        private sealed class LockHolder : IDisposable
        {
            private object _lockPoint;

            public LockHolder(object lockPoint)
            {
                Monitor.Enter(lockPoint);
                _lockPoint = lockPoint;
            }

            public void Dispose()
            {
                var lockPoint = Interlocked.Exchange(ref _lockPoint, null);
                if (lockPoint != null)
                {
                    Monitor.Exit(lockPoint);
                }
            }
        }
    }
}
