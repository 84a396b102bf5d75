// Stand-in for SQLite.Net-PCL (not served by any registry), built on Microsoft.Data.Sqlite.
// Every operation asks the factory function for the shared connection when it is called, then runs
// on the thread pool under that connection's lock, after the operations called before it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SQLite.Net.Async
{
    /// <summary>
    /// Task-returning operations over a shared SQLiteConnectionWithLock.
    /// </summary>
    public class SQLiteAsyncConnection
    {
        private readonly Func<SQLiteConnectionWithLock> _getConnection;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> getConnection)
        {
            _getConnection = getConnection;
        }

        public Task CreateTableAsync<T>() where T : class
        {
            return RunAsync(c =>
            {
                c.CreateTable<T>();
                return 0;
            });
        }

        public Task<int> DropTableAsync<T>() where T : class => RunAsync(c => c.DropTable<T>());

        public Task<int> InsertAsync(object item) => RunAsync(c => c.Insert(item));

        public Task<int> InsertAllAsync(IEnumerable items) => RunAsync(c => c.InsertAll(items));

        public Task<int> UpdateAsync(object item) => RunAsync(c => c.Update(item));

        public Task<int> UpdateAllAsync(IEnumerable items) => RunAsync(c => c.UpdateAll(items));

        public Task<int> DeleteAsync(object item) => RunAsync(c => c.Delete(item));

        public Task<int> DeleteAllAsync<T>() where T : class => RunAsync(c => c.DeleteAll<T>());

        /// <summary>
        /// The row with this primary key, or null.
        /// </summary>
        public Task<T> FindAsync<T>(object primaryKey) where T : class => RunAsync(c => c.Find<T>(primaryKey));

        public AsyncTableQuery<T> Table<T>() where T : class => new AsyncTableQuery<T>(this, null);

        public Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : class => RunAsync(c => c.Query<T>(sql, args));

        public Task<int> ExecuteAsync(string sql, params object[] args) => RunAsync(c => c.Execute(sql, args));

        public Task<T> ExecuteScalarAsync<T>(string sql, params object[] args) => RunAsync(c => c.ExecuteScalar<T>(sql, args));

        /// <summary>
        /// Runs the action with the connection in one transaction, rolled back if it throws.
        /// </summary>
        public Task RunInTransactionAsync(Action<SQLiteConnection> action)
        {
            return RunAsync(c =>
            {
                c.RunInTransaction(() => action(c));
                return 0;
            });
        }

        internal Task<T> RunAsync<T>(Func<SQLiteConnection, T> work)
        {
            try
            {
                var connection = _getConnection();
                return connection.Enqueue(() => work(connection));
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }
    }

    /// <summary>
    /// A table query of an async connection.
    /// </summary>
    public class AsyncTableQuery<T> where T : class
    {
        private readonly SQLiteAsyncConnection _connection;
        private readonly List<Expression<Func<T, bool>>> _predicates;

        internal AsyncTableQuery(SQLiteAsyncConnection connection, IEnumerable<Expression<Func<T, bool>>> predicates)
        {
            _connection = connection;
            _predicates = predicates == null ? new List<Expression<Func<T, bool>>>() : predicates.ToList();
        }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new AsyncTableQuery<T>(_connection, _predicates.Concat(new[] { predicate }));
        }

        public Task<List<T>> ToListAsync() => _connection.RunAsync(c => new TableQuery<T>(c, _predicates).ToList());
    }
}
