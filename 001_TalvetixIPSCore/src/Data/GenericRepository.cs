/*
 * Gives the app typed SQLite access through the injected connection factory. Every method fetches
 * the async connection from the factory when it is called. It then hands the work to SQLite.Net's
 * async API, or to SQLiteNetExtensions for rows with child relationships. Most methods return the
 * library's task without awaiting it; they await only where the result type must change or two
 * calls must share one connection. Deleting a list, deleting by ids and replacing rows each run
 * inside RunInTransactionAsync, so all of that method's statements commit together.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite.Net.Async;
using SQLiteNetExtensions.Extensions;

namespace Talvetix.IPS.Core.Data
{
    /// <summary>
    /// Table-per-class data access over the shared async connection of the connection factory. Each
    /// call asks the factory for the connection, so a closed or deleted database is reopened on the
    /// next call.
    /// </summary>
    public class GenericRepository : IGenericRepository
    {
        #region Members

        /// <summary>
        /// Only the factory is stored, never a connection, so this repository keeps no database
        /// state of its own.
        /// </summary>
        private readonly IDatabaseConnectionFactory _connectionFactory;

        #endregion

        #region Constructors

        public GenericRepository(IDatabaseConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each read of this property calls the factory again. A method that needs several calls on
        /// the same connection must copy it into a local first, as SelectWithChildrenAsync does.
        /// </summary>
        private SQLiteAsyncConnection Connection
        {
            get { return _connectionFactory.GetAsyncConnection(); }
        }

        #endregion

        #region IGenericRepository - Basic CRUD Operations

        public Task InsertAsync<T>(T model) where T : class
        {
            return Connection.InsertAsync(model);
        }

        public Task InsertAllAsync<T>(IList<T> models) where T : class
        {
            return Connection.InsertAllAsync(models);
        }

        public Task UpdateAsync<T>(T model) where T : class
        {
            return Connection.UpdateAsync(model);
        }

        public Task UpdateAllAsync<T>(IList<T> models) where T : class
        {
            return Connection.UpdateAllAsync(models);
        }

        public Task DeleteAsync<T>(T model) where T : class
        {
            return Connection.DeleteAsync(model);
        }

        public Task DeleteListAsync<T>(IList<T> models) where T : class
        {
            // All deletes run in one transaction. An exception from any Delete rolls the whole
            // batch back and faults the returned task. The list is enumerated inside the
            // transaction callback, so it must not change until the task completes.
            return Connection.RunInTransactionAsync(connection =>
            {
                foreach (var model in models)
                {
                    connection.Delete(model);
                }
            });
        }

        public Task DeleteIdsAsync<T>(IEnumerable<object> ids) where T : class
        {
            return Connection.RunInTransactionAsync(connection =>
            {
                foreach (var id in ids)
                {
                    // Deletes by primary key; an id with no matching row deletes nothing and does
                    // not throw.
                    connection.Delete<T>(id);
                }
            });
        }

        public Task DeleteAllAsync<T>() where T : class
        {
            return Connection.DeleteAllAsync<T>();
        }

        public Task<T> SelectAsync<T>(object key) where T : class
        {
            // FindAsync gives null, not an exception, when no row has this key.
            return Connection.FindAsync<T>(key);
        }

        public Task<List<T>> SelectAsync<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            return Connection.Table<T>().Where(predicate).ToListAsync();
        }

        /// <summary>
        /// Awaited because Task&lt;List&lt;T&gt;&gt; cannot be returned as
        /// Task&lt;IList&lt;T&gt;&gt;: tasks are not covariant, so the list is unwrapped and then
        /// returned as IList.
        /// </summary>
        public async Task<IList<T>> SelectAllAsync<T>() where T : class
        {
            return await Connection.Table<T>().ToListAsync();
        }

        public Task CreateTableAsync<T>() where T : class
        {
            return Connection.CreateTableAsync<T>();
        }

        public Task DropTableAsync<T>() where T : class
        {
            return Connection.DropTableAsync<T>();
        }

        public Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : class
        {
            return Connection.QueryAsync<T>(sql, args);
        }

        #endregion

        #region IGenericRepository - Basic CRUD Operations With Child Relationships

        public async Task<T> SelectWithChildrenAsync<T>(object key) where T : class
        {
            // Held in a local so the existence check and the child load run on the same
            // connection.
            var connection = Connection;

            // GetWithChildrenAsync throws for a missing row; like SelectAsync, this returns null.
            if (await connection.FindAsync<T>(key) == null)
            {
                return null;
            }
            return await connection.GetWithChildrenAsync<T>(key);
        }

        public Task InsertWithChildrenAsync<T>(T model) where T : class
        {
            return Connection.InsertWithChildrenAsync(model);
        }

        public Task UpdateWithChildrenAsync<T>(T model) where T : class
        {
            return Connection.UpdateWithChildrenAsync(model);
        }

        public Task InsertOrReplaceWithChildrenAsync<T>(T model) where T : class
        {
            return Connection.InsertOrReplaceWithChildrenAsync(model);
        }

        /// <summary>
        /// A null predicate loads every row. With recursive false, only direct children are filled
        /// in, not the children's own relationships.
        /// </summary>
        public Task<List<T>> SelectAllWithChildrenAsync<T>(Expression<Func<T, bool>> predicate = null, bool recursive = false) where T : class
        {
            return Connection.GetAllWithChildrenAsync(predicate, recursive);
        }

        #endregion

        #region IGenericRepository - Queries

        public Task<int> ExecuteAsync(string sql, params object[] args)
        {
            return Connection.ExecuteAsync(sql, args);
        }

        public Task<T> ExecuteScalarAsync<T>(string sql, params object[] args) where T : IComparable
        {
            return Connection.ExecuteScalarAsync<T>(sql, args);
        }

        public Task ReplaceAllAsync<T>(IEnumerable<object> oldIds, IEnumerable<T> newlist) where T : class
        {
            // The old ids are deleted and then the new rows are inserted, all in one transaction.
            // If any step throws, the old rows stay as they were and none of the new ones are
            // inserted.
            return Connection.RunInTransactionAsync(connection =>
            {
                foreach (var id in oldIds)
                {
                    connection.Delete<T>(id);
                }
                connection.InsertAll(newlist);
            });
        }

        #endregion
    }
}
