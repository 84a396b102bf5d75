/*
 * Shares files and graph images from the current activity through an Android send chooser, with
 * both public methods wrapping the work in Task.Run. For a graph, it first renders the graph to a
 * cached image file and puts that file's path in place of the file name. Both methods then go
 * through ShareFile, which builds a file or content URI and launches the chooser for a result
 * tagged with the file's action code.
 */
namespace Talvetix.IPS.Droid.Services
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    using Android;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Support.V4.Content;
    using Android.Util;

    using Com.GrapeCity.Xuni.Chart;

    using Talvetix.IPS.Core;
    using Talvetix.IPS.Core.Utilities;
    using Talvetix.IPS.Core.Views;
    using Talvetix.IPS.Droid.Extensions;

    using MvvmCross.Platform.Droid;
    using MvvmCross.Platform.Droid.Platform;
    using MvvmCross.Platform.Droid.Views;
    using MvvmCross.Platform.Platform;
    using MvvmCross.Platform;
    using Talvetix.IPS.Droid.Widgets;
    using Android.Net;

    /// <summary>
    /// Preserve on all members keeps the Xamarin linker from stripping members that are reached
    /// only indirectly.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class SharingService : MvxAndroidTask, ISharingService
    {
        /// <summary>
        /// Must match the authority of the FileProvider declared in the app manifest, or
        /// GetUriForFile throws.
        /// </summary>
        private const string FileProviderId = "com.talvetix.ips.fileprovider";

        public SharingService()
        {
        }

        public Task SendGraph(SharedFile fileToSend)
        {
           return Task.Run(() => this.EmailGraphInternal(fileToSend));
        }

        public Task SendFile(SharedFile fileToSend)
        {
            return Task.Run(() => this.SendFileInternal(fileToSend));
        }

        private void SendFileInternal(SharedFile fileToSend)
        {
            this.ShareFile(fileToSend);
        }

        private void EmailGraphInternal(SharedFile fileToSend)
        {
            this.DoOnActivity(
                activity =>
                {
                    // The activity must implement IGraphView. The graph is looked up by the shared
                    // file's Name, and a result that is not an IPSGraph becomes null here.
                    var graph = ((IGraphView)activity).GetGraph(fileToSend.Name) as IPSGraph;
                    var graphImage = graph.Image;

                    string cacheDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    // The returned path of the cached image overwrites FileName, which ShareFile
                    // reads next, so caching has to happen first.
                    fileToSend.FileName = graphImage.CacheBitmap(cacheDir, fileToSend.FileName);
                });

            this.ShareFile(fileToSend);
        }

        private void ShareFile(SharedFile fileToSend)
        {
            this.DoOnActivity(
                activity =>
                    {
                        Java.IO.File imageFile = new Java.IO.File(fileToSend.FileName);
                        // Makes the file readable by every app, because on the file URI path the
                        // receiving app opens the file directly.
                        imageFile.SetReadable(true, false);

                        Android.Net.Uri uri = null;
                        // API level 19 and below use a plain file URI; newer levels get a content
                        // URI from the FileProvider.
                        if ((int)Build.VERSION.SdkInt <= 19)
                        {
                            uri = Android.Net.Uri.FromFile(imageFile);
                        }
                        else
                        {
                            // FileProvider needs to be used for API lvl 24 and above 
                            uri = FileProvider.GetUriForFile(activity.ApplicationContext, FileProviderId, imageFile);  
                        }
                        
                        if (uri != null)
                        {
                            Intent emailIntent = new Intent(Intent.ActionSend);
                            emailIntent.SetData(Android.Net.Uri.Parse("mailto"));
                            // Grants the receiving app read access to the content URI carried in
                            // ExtraStream.
                            emailIntent.SetFlags(ActivityFlags.GrantReadUriPermission);
                            emailIntent.SetType(fileToSend.MimeType);
                            emailIntent.PutExtra(Intent.ExtraSubject, fileToSend.Subject);
                            emailIntent.PutExtra(Intent.ExtraText, fileToSend.Body);
                            emailIntent.PutExtra(Intent.ExtraStream, uri);

                            Intent emailChooser = Intent.CreateChooser(emailIntent, fileToSend.ExportWith);

                            // The action code identifies this request when its result comes back
                            // through ProcessMvxIntentResult, which only forwards to the base
                            // class.
                            this.StartActivityForResult(fileToSend.ActionCode, emailChooser);
                        }
                    });
        }

        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            base.ProcessMvxIntentResult(result);
        }
    }
}
