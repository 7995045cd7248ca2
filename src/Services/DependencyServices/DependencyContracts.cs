/*
 * Platform file contracts: an internal async file helper keyed by file name and type, a viewer
 * that saves and opens streams, and a hook for native theme changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace JalveTo.Services.DependencyServices
{
    /// <summary>
    /// This interface shares its name with the JalveTo.Helper IFileHelper but has different
    /// members. The namespaces keep the two apart, so a file's using directives decide which one it
    /// sees.
    /// </summary>
    interface IFileHelper
    {
        Task<bool> ExistsAsync(string filename, string type);
        Task WriteTextAsync(string filename, string text, string type);
        Task<string> ReadTextAsync(string filename, string type);
        Task<IEnumerable<string>> GetFilesAsync();
        Task DeleteFileAsync(string filename, string type);
        string GetDocsFolder();
        string GetFilePath(string filename, string type);
        Stream GetFileStream(string filename, string type);
        void DeletePublicDocuments();
    }

    public interface IFileViewer
    {
        bool SaveAndOpenFile(Stream stream, string Filetype, string filename);
        Task<bool> OpenFile(string filename);
        Task<bool> SaveFile(string dir, string filename, Stream stream);
        Task<bool> SaveAny(string dir, string filename, Stream stream);
    }

    public interface INativeThemeServices
    {
        void OnThemeChanged(AppTheme theme);
    }
}
