/*
 * Supplies synchronous and async SQLite.Net connections, and can close the connection or delete
 * the database.
 */
using SQLite.Net;
using SQLite.Net.Async;

namespace Talvetix.IPS.Core
{
    public interface IDatabaseConnectionFactory
    {
        void CloseConnection();
        SQLiteConnection GetConnection();
        SQLiteAsyncConnection GetAsyncConnection();
        void DeleteDatabase();
    }
}
