/*
 * Manages the app's SQLite file, insight.db3, in the Personal folder. PrepareDatabase copies a
 * bundled asset of the same name there when no file exists yet. GetConnection opens a new
 * synchronous connection on each call. Async connections all share one locked connection, created
 * lazily in _conn. DeleteDatabase and CloseConnection close it and clear _conn so it is rebuilt on
 * next use. PrepareDatabase has to run before anything opens the path, because once a file exists
 * there the copy is skipped.
 */
using System;
using SQLite.Net.Async;
using SQLite.Net;
using System.IO;
using Android.Content.Res;
using Talvetix.IPS.Core;
using Talvetix.IPS.Droid.Contracts.Factories;

namespace Talvetix.IPS.Droid.Factories
{
    public class DatabaseConnectionFactory : IDatabaseConnectionFactory, IAndroidDatabaseFactory
    {
        /// <summary>
        /// Shared locked connection behind every async connection; null before first use and after
        /// a close or delete.
        /// </summary>
        SQLiteConnectionWithLock _conn;

        public DatabaseConnectionFactory(){}

        private static string GetDatabasePath()
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "insight.db3");
        }

        public SQLiteConnection GetConnection()
        {
            var databasePath = GetDatabasePath();

            var connection = new SQLiteConnection(new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroidN(),
                databasePath, true);

            return connection;
        }

        public SQLiteAsyncConnection GetAsyncConnection()
        {
            var databasePath = GetDatabasePath();
            var platform = new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroidN();

            // The delegate is handed to SQLiteAsyncConnection, so _conn is only built when the
            // delegate first runs.
            return new SQLiteAsyncConnection(() =>
            {
                if (_conn == null)
                {
                    _conn = new SQLiteConnectionWithLock(
                        platform,
                        new SQLiteConnectionString(databasePath, true));
                }
                return _conn;
            });
        }

        public void DeleteDatabase()
        {
            var databasePath = GetDatabasePath();

            try
            {
                if (_conn != null)
                {
                    _conn.Close();
                }
            }
            catch (Exception e) {}

            //Delete file from device
            if (File.Exists(databasePath))
			{
				File.Delete(databasePath);
			}

			// Cleared even when Close threw, so the next async use opens a fresh connection to the
			// recreated file.
			_conn = null;
        }

        public void PrepareDatabase(AssetManager assetmanager)
        {
            var databasePath = GetDatabasePath();

            if (!File.Exists(databasePath))
            {
                using (var br = assetmanager.Open("insight.db3"))
                {
                    // The file is known not to exist here, so OpenOrCreate creates it.
                    using (var bw = new BinaryWriter(new FileStream(databasePath, FileMode.OpenOrCreate)))
                    {
                        // The copy runs in 1024-byte chunks. A 2500-byte asset is read as 1024,
                        // 1024 and 452 bytes, and then a read of 0 ends the loop.
                        var buffer = new byte[1024];
                        var length = buffer.Length;
                        int read;

                        while ((read = br.Read(buffer, 0, length)) > 0)
                        {
                            bw.Write(buffer, 0, read);
                        }

                        bw.Flush();
                        bw.Close();
                        br.Close();
                    }
                }
            }
        }

        public void CloseConnection()
        {
            if (_conn != null)
            {
                _conn.Close();
                _conn.Dispose();
                _conn = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
