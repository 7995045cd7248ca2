// Stand-ins for the phone's side of src/Services/NewsAtNoon/ArticleServices/NewsAtNoonContracts.cs
// (src/Droid's AppStatusBarService and DatabaseAccess): there is no status bar here, and the
// database files live in HostPlatform.DataFolder.
using System.IO;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.AppStatusBarService))]
[assembly: Dependency(typeof(JalveTo.Host.DatabaseAccess))]

namespace JalveTo.Host
{
    public class AppStatusBarService : IAppStatusBarService
    {
        public void SetAppBarColor(Color color) { }
        public void SetStatusBarToFitWindowSize(bool value) { }
    }

    /// <summary>The path of a database file in the data folder; an empty file is made on first use.</summary>
    public class DatabaseAccess : IDataBaseAccess
    {
        public string DatabasePath(string databaseName)
        {
            var path = Path.Combine(HostPlatform.DataFolder, databaseName);
            if (!System.IO.File.Exists(path))
                System.IO.File.Create(path).Dispose();
            return path;
        }
    }
}
