/*
 * Contract for preparing a database using an Android AssetManager.
 */
using Android.Content.Res;

namespace Talvetix.IPS.Droid.Contracts.Factories
{
    interface IAndroidDatabaseFactory
    {
        void PrepareDatabase(AssetManager assetmanager);
    }
}
