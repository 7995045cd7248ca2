/*
 * Opens and saves attachments on Android. OpenFile takes a file from the private Attachment folder
 * that IFileHelper resolves, copies it into public Documents/TalmeNia and hands it to a viewer app
 * through a FileProvider content URI. SaveFile delegates to SaveAny, which writes a stream into a
 * subfolder of the Personal folder. Every method turns exceptions into a false result.
 */
using System.Threading.Tasks;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;
using JalveTo.Droid.DependencyServices;
using System.IO;
using System;
using Android.Webkit;
using Android.Content;
using Android.Net;
using Android.Content.PM;
using Android.Support.V4.Content;
using Java.Nio.Channels;
using Java.IO;
using Java.Lang;
using Microsoft.Intune.Mam.Client.Content.PM;
using String = System.String;
using Microsoft.Intune.Mam;
using Microsoft.Intune.Mam.Client.Service;

[assembly: Dependency(typeof(FileViewer))]
namespace JalveTo.Droid.DependencyServices
{
    public class FileViewer : IFileViewer
    {
        /// <summary>
        /// Always returns false and never reads the stream.
        /// </summary>
        public bool SaveAndOpenFile(System.IO.Stream stream, string Filetype, string filename)
        {
            return false;
        }

        /// <summary>
        /// Copies the attachment from the private Attachment folder into public Documents/TalmeNia.
        /// It then opens the copy in another app through a FileProvider URI. Returns false on any
        /// failure, including when no app handles the type.
        /// </summary>
        public Task<bool> OpenFile(string filename)
        {
            try
            {
                var documentsPath = DependencyService.Get<IFileHelper>().GetFilePath(filename, "Attachment");
                var fileLocation = new Java.IO.File(documentsPath);
                Java.IO.File folder = new Java.IO.File(Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).Path
                    , "TalmeNia"));
                // Mkdirs also creates missing parent folders. Its false result when the folder
                // already exists is ignored.
                folder.Mkdirs(); //create folder if not exists .You can check if already exists
                Java.IO.File file = new Java.IO.File(Path.Combine(folder.Path, filename));
                FileChannel inChannel = null;
                FileChannel outChannel = null;
                inChannel = new FileInputStream(fileLocation).Channel;
                outChannel = new FileOutputStream(file).Channel;
                if (outChannel != null && inChannel != null)
                {
                    // Copies inChannel.Size() bytes starting at position 0. Because
                    // FileOutputStream truncates the target, an older copy with the same name is
                    // overwritten.
                    outChannel.TransferFrom(inChannel, 0, inChannel.Size());
                }
                if (inChannel != null)
                {
                    inChannel.Close();
                }
                if (outChannel != null)
                {
                    outChannel.Close();
                }

                string strPackageName = global::Android.App.Application.Context.PackageName;

                // The authority must match a FileProvider declared as the package name plus
                // ".fileprovider". If it does not, GetUriForFile throws and the method returns
                // false.
                global::Android.Net.Uri contentUri = FileProvider.GetUriForFile(Android.App.Application.Context, strPackageName + ".fileprovider", file);
                // The MIME type comes from the private file's extension. For example,
                // .../report.pdf gives "pdf" and then "application/pdf".
                var extension = MimeTypeMap.GetFileExtensionFromUrl(global::Android.Net.Uri.FromFile(fileLocation).ToString());
                var mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
                var intent = new Intent(Intent.ActionView);

                intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                intent.SetDataAndType(contentUri, mimeType);
                // NewTask is needed because the activity is started from the application context
                // rather than from an activity.
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);

                // MAMPackageManagement runs the query through the Intune MAM layer. Every activity
                // that can view the file gets read and write access to the content URI by package
                // name.
                foreach (ResolveInfo resolveInfo in MAMPackageManagement.QueryIntentActivities(Android.App.Application.Context.PackageManager, intent, (int)PackageInfoFlags.MatchDefaultOnly))
                {
                    String packageName = resolveInfo.ActivityInfo.PackageName;
                    Android.App.Application.Context.GrantUriPermission(packageName, contentUri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPrefixUriPermission);
                }
                Android.App.Application.Context.StartActivity(intent);

                return Task.FromResult(true);
            }
            catch (System.Exception exc)
            {

            }
            return Task.FromResult(false);
        }

        /// <summary>
        /// Exceptions from SaveAny and from reading the extension both end as a false result.
        /// </summary>
        public async Task<bool> SaveFile(string dir, string filename, System.IO.Stream stream)
        {
            try
            {
                string extn = System.IO.Path.GetExtension(filename).ToLower();

                return await SaveAny(dir, filename, stream);
            }
            catch (System.Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// The target folder is &lt;Personal&gt;/dir, and any existing file with the same name is
        /// deleted first. The whole input, from the stream's current position to its end, is
        /// buffered in memory and then written out. The method returns true once the write call
        /// finishes.
        /// </summary>
        public async Task<bool> SaveAny(string dir, string filename, System.IO.Stream stream)
        {
            try
            {

                var documentsPath = DependencyService.Get<IFileHelper>().GetDocsFolder();
                var newPath = System.IO.Path.Combine(documentsPath, dir);
                var fileLocation = new Java.IO.File(newPath);
                // Mkdir creates only the last folder level, so a dir whose parent is missing makes
                // the write throw and the method return false.
                fileLocation.Mkdir();
                Java.IO.File file = new Java.IO.File(fileLocation, filename);
                if (file.Exists())
                {
                    file.Delete();
                }

                Java.IO.FileOutputStream outStream = new Java.IO.FileOutputStream(file);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                stream.CopyTo(ms);
                outStream.Write(ms.ToArray());
                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }
    }
}
