// Stand-in for SQLite.Net-PCL (not served by any registry), built on Microsoft.Data.Sqlite.
// The platform classes only mark which platform a connection is for; Microsoft.Data.Sqlite does the work.

namespace SQLite.Net.Interop
{
    /// <summary>
    /// The platform a connection runs on (a marker here).
    /// </summary>
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    /// <summary>
    /// The Android platform of SQLite.Net-PCL (a marker here).
    /// </summary>
    public class SQLitePlatformAndroidN : SQLite.Net.Interop.ISQLitePlatform
    {
    }
}
