using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Talvetix.IPS.Droid.Extensions
{
    public static class ImageViewExtensions
    {
        /// <summary>
        /// Sets the bit map in image.
        /// </summary>
        /// <param name="view">View.</param>
        /// <param name="context">Context.</param>
        /// <param name="resourceId">Resource identifier.</param>
        /// <param name="sampleSize">Sample size.</param>
        public static void SetBitmapInImage(this ImageView view, Context context, int resourceId, int sampleSize = 2)
        {
            var bitmap = BitmapFactory.DecodeResource(context.Resources, resourceId, new BitmapFactory.Options
                {
                    InPurgeable = true,
                    InInputShareable = true,
                    InSampleSize = sampleSize
                });
            view.SetImageDrawable(new BitmapDrawable(context.Resources, bitmap));
        }

        /// <summary>
        /// Removes the bitmap from image and releases memory.
        /// </summary>
        /// <param name="view">ImageView that has the Bitmap.</param>
        public static void RemoveBitmapFromImage(this ImageView view)
        {
            var drawable = view.Drawable;

            if (drawable is BitmapDrawable)
            {
                var imageDrawable = (BitmapDrawable)drawable;
                if (imageDrawable != null)
                {
                    var bitmap = imageDrawable.Bitmap;
                    // The view is cleared before recycling so it never draws a recycled bitmap.
                    view.SetImageBitmap(null);
                    if(bitmap == null){
						return;
					}
					if (!bitmap.IsRecycled)
					{
						// Recycling frees the pixels for every holder of this Bitmap, so use this
						// only on bitmaps the view alone owns.
						bitmap.Recycle();
					}
					bitmap.Dispose();
					bitmap = null;
                }
            }
        }
    }
}
