/*
 * Async data access contract keyed by entity type T: inserts, updates, deletes and selects for
 * single items or lists, table create and drop, raw SQL with positional arguments, and variants
 * that also load or save child relationships. Every member returns a Task, so when one step needs
 * rows written by another, the caller must await them in order, as the mock data builder does with
 * drop, create, insert and update.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

/// <summary>
/// Declared outside any namespace, so it can be used without a using directive.
/// </summary>
public interface IGenericRepository
{
    //************** BASIC CRUD OPERATIONS ***********************

    Task InsertAsync<T>(T model) where T : class;
    Task InsertAllAsync<T>(IList<T> models) where T : class;

    Task UpdateAsync<T>(T model) where T : class;
    Task UpdateAllAsync<T>(IList<T> models) where T : class;

    Task DeleteAsync<T>(T model) where T : class;
    Task DeleteListAsync<T>(IList<T> models) where T : class;
    Task DeleteIdsAsync<T>(IEnumerable<object> ids) where T : class;
    Task DeleteAllAsync<T>() where T : class;

    Task<T> SelectAsync<T>(object key) where T : class;
    Task<List<T>> SelectAsync<T>(Expression<System.Func<T, bool>> predicate) where T : class;
    Task<IList<T>> SelectAllAsync<T>() where T : class;

    Task CreateTableAsync<T>() where T : class;
    Task DropTableAsync<T>() where T : class;

    Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : class;

    //************** BASIC CRUD OPERATIONS - WITH CHILD RELATIONSHIPS ***********************

    Task<T> SelectWithChildrenAsync<T>(object key) where T : class;

    Task InsertWithChildrenAsync<T>(T model) where T : class;
    Task UpdateWithChildrenAsync<T>(T model) where T : class;
    Task InsertOrReplaceWithChildrenAsync<T>(T model) where T : class;

    //************** QUERIES ***********************

    Task<int> ExecuteAsync(string sql, params object[] args);
    Task<T> ExecuteScalarAsync<T>(string sql, params object[] args) where T  : System.IComparable;
    Task ReplaceAllAsync<T>(IEnumerable<object> oldIds, IEnumerable<T> newlist) where T : class;

    /// <summary>
    /// The predicate defaults to null and recursive to false; MockDataRepository passes neither.
    /// </summary>
    Task<List<T>> SelectAllWithChildrenAsync<T>(Expression<System.Func<T, bool>> predicate = null, bool recursive = false) where T : class;


}
