/*
 * Reads and writes text files in the app's Personal folder. The type argument names a subfolder,
 * and every per-file method builds its path through GetFilePath. DeletePublicDocuments works on
 * the public Documents/TalmeNia folder instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;
using JalveTo.Droid.DependencyServices;

[assembly: Dependency(typeof(FileHelper))]
namespace JalveTo.Droid.DependencyServices
{
    class FileHelper : IFileHelper
    {
        public Task<bool> ExistsAsync(string filename, string type)
        {
            return Task.FromResult(File.Exists(GetFilePath(filename, type)));
        }

        /// <summary>
        /// File.CreateText replaces any existing file. It throws when the type subfolder does not
        /// exist, because the subfolder is never created here.
        /// </summary>
        public async Task WriteTextAsync(string filename, string text, string type)
        {
            
            var path = GetFilePath(filename, type);
            using (var writer = File.CreateText(path))
            {
                await writer.WriteAsync(text);
            }
        }

        /// <summary>
        /// The file must exist; a missing file throws from File.OpenText.
        /// </summary>
        public async Task<string> ReadTextAsync(string filename, string type)
        {
            
            var path = GetFilePath(filename, type);
            using (var reader = File.OpenText(path))
            {
                return await reader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// Only files directly in the Personal folder are listed, not those inside type subfolders,
        /// and they are returned as bare names without their paths.
        /// </summary>
        public Task<IEnumerable<string>> GetFilesAsync()
        {
            return Task.FromResult(Directory
                .EnumerateFiles(GetDocsFolder())
                .Select(filepath => Path.GetFileName(filepath)));
        }

        public Task DeleteFileAsync(string filename, string type)
        {
            var path = GetFilePath(filename, type);
            // File.Delete does nothing when the file is missing, so deleting twice is harmless.
            File.Delete(path);
            return Task.FromResult(true);
        }

        public string GetDocsFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// For example, filename "a.pdf" with type "Attachment" gives
        /// &lt;Personal&gt;/Attachment/a.pdf.
        /// </summary>
        public string GetFilePath(string filename, string type)
        {
            var pathToWorkDirectory = Path.Combine(GetDocsFolder(), type);
            return Path.Combine(pathToWorkDirectory, filename);
        }

        public Stream GetFileStream(string filename, string type)
        {
            // The whole file is read into memory, so the returned stream holds no file handle, and
            // the caller owns it.
            return new MemoryStream(File.ReadAllBytes(GetFilePath(filename, type)));
        }

        /// <summary>
        /// Files are deleted before the TalmeNia folder, since a non-empty directory cannot be
        /// deleted. Only one level is cleared, and all failures are ignored.
        /// </summary>
        public void DeletePublicDocuments()
        {
            try
            {
                Java.IO.File publicDocuments = new Java.IO.File(Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).Path, "TalmeNia"));
                if (publicDocuments.IsDirectory)
                {
                    // List returns bare child names, so each name is joined to the folder before
                    // it is deleted.
                    String[] children = publicDocuments.List();
                    for (int i = 0; i < children.Length; i++)
                    {
                        new Java.IO.File(publicDocuments, children[i]).Delete();
                    }
                }

                publicDocuments.Delete();


            }
            catch (Exception ex)
            {
            }
        }
    }
}
