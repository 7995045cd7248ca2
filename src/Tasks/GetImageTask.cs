/*
 * Fetches a screen's image from the server and caches it on the device. The returned base64 is
 * written to a file in the "Images" folder, named by the screen id, and the image URL is kept in
 * secure storage under the same key. GetImageLocal resolves the cached file path, and
 * CheckInconsistency drops a stored URL whose file is missing.
 */
using Plugin.SecureStorage;
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.DataServices;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;
namespace JalveTo.Tasks
{
    public class GetImageTask
    {
        /// <summary>
        /// Holds the message of the latest failed fetch; it is shared by all callers and
        /// overwritten each time.
        /// </summary>
        public static string ErrorMessage;
        public static async Task<string> GetImage(string appid, string versionid, string screenid,string uri, string dpi)
        {
            try
            {
                string url = Config.GetImages;
                var parameters = $"?appid={ appid}&screenid={ screenid}&version={ versionid}&url={uri}&dpi={dpi}";
                var message = new StringBuilder();
                var images = await ServiceProvider.GetHttpService().GetAsync<OblelinImage>(parameters, url, message, true, false, false, false);
                // Requires the exact type, not a subtype. The URL is stored before the file is
                // saved, so a failed save leaves a key without a file, which CheckInconsistency
                // later removes.
                if (images != null && images.GetType() == typeof(OblelinImage))
                {
                    CrossSecureStorage.Current.SetValue(screenid, images.ImageURL);
                    await DependencyService.Get<IFileViewer>().SaveFile("Images",screenid,Common.ConvertBase64StringToMemoryStream(images.ImageBase64string));
                    return await GetImageLocal(screenid, "Images");
                }
                else
                {
                    ErrorMessage = message.ToString();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Has three outcomes: the file path if the file exists, empty if it does not, and null if
        /// the check throws.
        /// </summary>
        public static async Task<string> GetImageLocal(string filename,string type)
        {
            try
            {
                if (await DependencyService.Get<IFileHelper>().ExistsAsync(filename,type))
                {
                    return DependencyService.Get<IFileHelper>().GetFilePath(filename,type);
                }
                return string.Empty;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        public static async Task CheckInconsistency(string screenid)
        {
            if (!string.IsNullOrEmpty(CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : ""))
            {
                // IsNullOrEmpty covers both the missing-file result and the exception result of
                // GetImageLocal.
                if (string.IsNullOrEmpty(await GetImageLocal(screenid, "Images")))
                {
                    CrossSecureStorage.Current.DeleteKey(screenid);
                }
            }
        }
    }
}
