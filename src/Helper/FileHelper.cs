/*
 * Reads and writes files by bare name in the app's local application data folder, and every method
 * builds its full path by joining that folder and fileName. Text is read or written whole, base64
 * data is stored as decoded bytes, and callers can also get a stored file's full path or its
 * extension.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace JalveTo.Helper
{
    // JalveTo.File (an attachment model) would otherwise hide System.IO.File here.
    using File = System.IO.File;
    public class FileHelper : IFileHelper
    {
        public string GetJsonFile(string fileName)
        {
            var localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
            if (File.Exists(localPath))
            {
                return File.ReadAllText(localPath);
            }
            else
            {
                // A missing file comes back as an empty string, which looks the same as an empty
                // file.
                return string.Empty;
            }
        }

        public void SaveJsonFile(string fileName, string file)
        {
            var localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
            File.WriteAllText(localPath, file);
        }

        public void SaveByteArray(string fileName,string  base64String)
        {
            var localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
            // An existing file is left as it is and the base64 is not decoded, so a new payload
            // saved under an old name is dropped; bad base64 throws FormatException only when the
            // file is missing.
            if (!File.Exists(localPath))
            {
                byte[] data = Convert.FromBase64String(base64String);
                File.WriteAllBytes(localPath, data);
            }
        }

        public string GetFilePath(string fileName)
        {
            var localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
            if (File.Exists(localPath))
            {
                return localPath;

            }
            else
            {
                throw new FileNotFoundException();
            }
        }

        public string GetFileType(string fileName)
        {
            var localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
            // Only the name is used and the file need not exist: 'scan.pdf' gives '.pdf', and a
            // name without a dot gives an empty string.
            FileInfo f = new FileInfo(localPath);
            var filetype = f.Extension;
            return filetype;
        }
    }
}
