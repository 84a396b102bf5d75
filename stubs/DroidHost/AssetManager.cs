// Stand-in for Android's AssetManager (Android.Content.Res), which exists only on the Android
// platform: it opens the app's assets from a folder, by default the Assets folder copied beside
// DroidHost from 002_TalvetixIPSDroid/Assets.
using System;
using System.IO;

namespace Android.Content.Res
{
    /// <summary>
    /// Opens asset files by name from one folder.
    /// </summary>
    public class AssetManager
    {
        private readonly string _folder;

        public AssetManager(string folder)
        {
            _folder = folder;
        }

        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(_folder, fileName));
        }
    }
}
