using System;
using System.IO;
using Android.Graphics;

namespace Talvetix.IPS.Droid.Extensions
{
	public static class BitmapExtensions
	{
        /// <summary>
        /// Caches the bitmap.
        /// </summary>
        /// <returns>The bitmap.</returns>
        /// <param name="bitmap">Bitmap.</param>
        /// <param name="directory">The cache directory where we save the bitmap.</param>
        /// <param name="fileName">Name of the file.</param>
        public static string CacheBitmap(this Bitmap bitmap, string directory, string fileName)
		{
			try
			{
				var path = Path.Combine(directory, fileName);
				// FileMode.Create overwrites an existing file with the same name.
				using (var cacheStream = new FileStream(path, FileMode.Create)){
                    // PNG is lossless, so the quality value of 100 has no effect on the output.
                    bitmap.Compress(Bitmap.CompressFormat.Png, 100, cacheStream);
					cacheStream.Flush();
					cacheStream.Close();
				}
				return path;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				return null;
			}
		}
	}
}
