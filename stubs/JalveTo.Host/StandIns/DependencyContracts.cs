// Stand-ins for the phone's side of src/Services/DependencyServices/DependencyContracts.cs
// (src/Droid's FileHelper, FileViewer and NativeThemeServices): the phone's private folder is
// HostPlatform.DataFolder, and a file "opened in another app" is shown as a line under the page.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.FileHelper))]
[assembly: Dependency(typeof(JalveTo.Host.FileViewer))]
[assembly: Dependency(typeof(JalveTo.Host.NativeThemeServices))]

namespace JalveTo.Host
{
    /// <summary>Files live in the data folder, one subfolder per type.</summary>
    public class FileHelper : IFileHelper
    {
        public Task<bool> ExistsAsync(string filename, string type) => Task.FromResult(System.IO.File.Exists(GetFilePath(filename, type)));
        public Task WriteTextAsync(string filename, string text, string type) => System.IO.File.WriteAllTextAsync(GetFilePath(filename, type), text);
        public Task<string> ReadTextAsync(string filename, string type) => System.IO.File.ReadAllTextAsync(GetFilePath(filename, type));
        public Task<IEnumerable<string>> GetFilesAsync() => Task.FromResult(Directory.EnumerateFiles(GetDocsFolder()).Select(Path.GetFileName));

        public Task DeleteFileAsync(string filename, string type)
        {
            System.IO.File.Delete(GetFilePath(filename, type));
            return Task.CompletedTask;
        }

        public string GetDocsFolder() => HostPlatform.DataFolder;
        public string GetFilePath(string filename, string type) => Path.Combine(GetDocsFolder(), type, filename);
        public Stream GetFileStream(string filename, string type) => new MemoryStream(System.IO.File.ReadAllBytes(GetFilePath(filename, type)));

        public void DeletePublicDocuments()
        {
            var folder = FileViewer.PublicDocuments;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }

    public class FileViewer : IFileViewer
    {
        /// <summary>The phone's public Documents/TalmeNia folder.</summary>
        public static string PublicDocuments => Path.Combine(HostPlatform.DataFolder, "Documents", "TalmeNia");

        public bool SaveAndOpenFile(Stream stream, string Filetype, string filename) => false;

        /// <summary>Copies the attachment to the public folder and shows that it is opened there.</summary>
        public Task<bool> OpenFile(string filename)
        {
            var attachment = new FileHelper().GetFilePath(filename, "Attachment");
            if (!System.IO.File.Exists(attachment))
                return Task.FromResult(false);
            Directory.CreateDirectory(PublicDocuments);
            var copy = Path.Combine(PublicDocuments, filename);
            System.IO.File.Copy(attachment, copy, true);
            Screen.Note("(opened) " + copy);
            return Task.FromResult(true);
        }

        public Task<bool> SaveFile(string dir, string filename, Stream stream) => SaveAny(dir, filename, stream);

        public async Task<bool> SaveAny(string dir, string filename, Stream stream)
        {
            var folder = Path.Combine(HostPlatform.DataFolder, dir);
            Directory.CreateDirectory(folder);
            using (var file = System.IO.File.Create(Path.Combine(folder, filename)))
                await stream.CopyToAsync(file);
            return true;
        }
    }

    /// <summary>There are no native views to restyle here.</summary>
    public class NativeThemeServices : INativeThemeServices
    {
        public void OnThemeChanged(AppTheme theme) { }
    }
}
