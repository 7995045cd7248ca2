/*
 * Builds the full path of a database file inside the ApplicationData folder and makes sure the
 * file exists before the path is returned.
 */
using System.IO;
using JalveTo.Droid.DependencyServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(DatabaseAccess))]
namespace JalveTo.Droid.DependencyServices
{
    public class DatabaseAccess : IDataBaseAccess
    {
        public string DatabasePath(string databaseName)
        {
            var sqliteFilename = databaseName;
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string path = Path.Combine(documentsPath, sqliteFilename);

            // On the first call an empty file is created, so the returned path always points at an
            // existing file. Disposing the stream at once releases the handle.
            if (!File.Exists(path))
            {
                var s = File.Create(path);
                s.Dispose();
            }

            return path;
        }
    }
}
