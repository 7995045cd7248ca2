/*
 * Turns a user's choice of source (camera, file picker, or iCloud Drive) into a FilePickedResult
 * holding the file's content as base64 plus its name, extension and location. PickFileAsync
 * branches on the option text, asks for the needed permissions through CheckPermission, and for
 * camera and file sources writes a copy under a fresh GUID name via the file helper, so Info ends
 * up pointing at that copy. Failures either come back as null after an alert, or as a result with
 * Status false and an ErrorMessage, depending on the branch. PickFileUsingPlugin is a static
 * standalone version of the iCloud branch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalveTo.Messages;
using Plugin.FilePicker;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using JalveTo.Helper;

namespace JalveTo.Views.ViewUtilities
{
    /// <summary>
    /// Carries a picked file's data and metadata between the picker and its callers; Status tells
    /// whether the other fields were filled.
    /// </summary>
    public class FilePickedResult
    {
        /// <summary>
        /// Whole file content encoded as base64, which is also what gets handed to the file helper
        /// when a copy is saved.
        /// </summary>
        public string Base64String { get; set; }
        public string Base64StringiOS { get; set; }
        /// <summary>
        /// Location of the file; in the camera and file branches this is replaced with the path of
        /// the saved GUID-named copy.
        /// </summary>
        public FileInfo Info { get; set; }
        public bool Status { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Display name; the camera branch sets it to the GUID name, and the iCloud branch sets it
        /// to the picked name with whitespace removed.
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// Extension including the leading dot, e.g. ".pdf".
        /// </summary>
        public string FileExtension { get; set; }
    }

    public class FilePicker
    {
        private IViewMessages _viewMessages;
        private ICrossFilePicker _crossFilePicker;
        private IFileHelper _fileHelper;

        /// <summary>
        /// Wires up the alert service, the file helper and the file picker; the picker is resolved
        /// through DependencyService, so a platform implementation of ICrossFilePicker must be
        /// registered before the file and photo options can work.
        /// </summary>
        public FilePicker()
        {
            _viewMessages = new ViewMessages();
            _crossFilePicker = DependencyService.Get<ICrossFilePicker>();
            _fileHelper = new FileHelper();
        }

        /// <summary>
        /// The option string must match one of the case labels exactly, including the trailing
        /// period in "Pick from file."; any other value, and "Enter Manually", returns an empty
        /// result with Status false. Callers must handle both a null return and a Status false
        /// result.
        /// </summary>
        public async Task<FilePickedResult> PickFileAsync(string option)
        {
            var result = new FilePickedResult();

            // One GUID per call serves as the base name of any copy saved, keeping copies from
            // overwriting each other.
            var filename = Guid.NewGuid().ToString();

            try
            {
                switch (option)
                {
                    case "Capture Image":
                        // Both permissions are checked, and requested if missing, one after the
                        // other before the camera opens.
                        var cameraStatus = await CheckPermission(Permission.Camera);
                        var storageStatus = await CheckPermission(Permission.Storage);
                        if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                        {
                            await CrossMedia.Current.Initialize();
                            if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                            {
                                var mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                                {                                  
                                    Directory = "ExpenseApprovalPhotos",
                                    Name = filename,
                                    PhotoSize = PhotoSize.Small
                                });

                                // A cancelled capture leaves mediaFile or its path empty, which is
                                // reported as null with no alert.
                                if (!string.IsNullOrEmpty(mediaFile?.Path))
                                {
                                    var contentArray = System.IO.File.ReadAllBytes(mediaFile.Path);

                                    result.Base64String = Convert.ToBase64String(contentArray);
                                    result.Info = new FileInfo(mediaFile.Path);

                                    // The saved copy is named with ".png" whatever format the
                                    // camera produced, e.g. "<guid>.png".
                                    filename = filename + ".png";
                                    result.FullName = filename;
                                    _fileHelper.SaveByteArray(filename, result.Base64String);
                                    // Info is repointed from the camera's file to the helper's
                                    // copy, so callers see the saved location.
                                    result.Info = new FileInfo(_fileHelper.GetFilePath(filename));
                                    result.Status = true;
                                    contentArray = null;
                                }
                                else
                                {
                                    result = null;
                                }
                            }
                            else
                            {
                                await _viewMessages.ShowAlert("Unsupported Action", "Your device doesn't support this action, please contact support", "OK", "Cancel");
                                result = null;
                            }
                        }
                        else
                        {
                            await _viewMessages.ShowAlert("Permission Denied", "Can not continue, try again.", "OK", "Cancel");
                            result = null;
                        }

                        break;

                    case "Pick from file.":

                        if (await CheckPermission(Permission.Storage) == PermissionStatus.Granted)
                        {
                            result = await _crossFilePicker.PickFile();
                            // On failure the picker's ErrorMessage is shown only when present, and
                            // the caller then gets null.
                            if (result.Status)
                            {
                                // Falls back to the picker's reported extension when the file info
                                // has none, e.g. a path "content/123" with FileExtension ".jpg"
                                // gives "<guid>.jpg".
                                if (string.IsNullOrEmpty(result.Info.Extension))
                                {
                                    filename = filename + result.FileExtension;
                                }
                                else
                                {
                                    filename = filename + result.Info.Extension;
                                }
                                _fileHelper.SaveByteArray(filename, result.Base64String);

                                result.Info = new FileInfo(_fileHelper.GetFilePath(filename));

                                // A name supplied by the picker is kept; otherwise the GUID file
                                // name becomes the display name.
                                if (string.IsNullOrEmpty(result.FullName))
                                {
                                    result.FullName = filename;
                                }

                                result.Status = true;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    await _viewMessages.ShowAlert("Alert", result.ErrorMessage, "ok", "Cancel");
                                }
                                result = null;
                            }
                        }
                        else
                        {
                            await _viewMessages.ShowAlert("Permission Denied", "Can not continue, try again.", "OK", "Cancel");
                            result = null;
                        }
                        break;

                    case "Photo Library":

                        if (await CheckPermission(Permission.Storage) == PermissionStatus.Granted)
                        {
                            // Uses the same picker as the file option; the result keeps the Status
                            // and FullName the picker returned, with Info moved to the saved copy.
                            result = await _crossFilePicker.PickFile();
                            if (result.Status)
                            {
                                filename = filename + result.Info.Extension;
                                _fileHelper.SaveByteArray(filename, result.Base64String);
                                result.Info = new FileInfo(_fileHelper.GetFilePath(filename));
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    await _viewMessages.ShowAlert("Alert", result.ErrorMessage, "ok", "Cancel");
                                }
                                result = null;
                            }
                        }
                        else
                        {
                            await _viewMessages.ShowAlert("Permission Denied", "Can not continue, try again.", "OK", "Cancel");
                            result = null;
                        }
                        break;

                    case "iCloud Drive":
                        // This branch uses the plugin picker directly, requests no permission and
                        // saves no copy, reporting problems through Status and ErrorMessage
                        // instead of alerts.
                        var mediaStore = await CrossFilePicker.Current.PickFile();

                        if (!string.IsNullOrEmpty(mediaStore?.FileName))
                        {
                            // Takes the text after the last dot, lowercased: "Q3.Report.PDF" gives
                            // "pdf", while a name with no dot yields the whole name and is then
                            // rejected by the allow-list.
                            var dotSplitedPath = mediaStore.FileName.Split('.').Last()?.ToLower();

                            var allowedExt = new string[] { "jpg", "jpeg", "png", "pdf", "docx", "doc", "xlsx", "txt" };

                            if (allowedExt.Contains(dotSplitedPath))
                            {
                                byte[] contentArray;
                                // Reading from the path may fail on some sources, so the bytes the
                                // plugin already holds in DataArray are used instead.
                                try
                                {
                                    contentArray = System.IO.File.ReadAllBytes(mediaStore.FilePath);
                                }
                                catch (Exception)
                                {
                                    contentArray = mediaStore.DataArray;
                                }

                                result.Base64String = Convert.ToBase64String(contentArray);
                                // Each whitespace character in the path becomes "%20", e.g.
                                // "/docs/My File.pdf" becomes "/docs/My%20File.pdf", before the
                                // FileInfo is built.
                                mediaStore.FilePath = Regex.Replace(mediaStore.FilePath, @"\s", "%20");
                                result.Info = new FileInfo(mediaStore.FilePath);
                                // When the path carries no extension, the one taken from the file
                                // name is appended so Info.Extension is usable.
                                if (result.Info != null && string.IsNullOrEmpty(result.Info.Extension))
                                {
                                    try
                                    {
                                        result.Info = new FileInfo(mediaStore.FilePath + "." + dotSplitedPath);
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                    }
                                }

                                result.Status = true;
                                result.FileExtension = "." + dotSplitedPath;
                                // Whitespace is stripped from the display name, e.g. "My File.pdf"
                                // becomes "MyFile.pdf".
                                var fileName = Regex.Replace(mediaStore.FileName, @"\s", "");
                                result.FullName = fileName;
                                contentArray = null;
                            }
                            else
                            {
                                result.Status = false;
                                result.ErrorMessage = "Cannot select file of type '" + dotSplitedPath + "'";
                            }
                        }
                        else
                        {
                            result.Status = false;
                            result.ErrorMessage = "Unable to pick file";
                        }
                        break;

                    case "Enter Manually":
                        break;
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
                await _viewMessages.ShowAlert("Alert", "Error in selecting file", "ok", "Cancel");
            }

          return result;
        }

        /// <summary>
        /// Returns the current status if already granted; otherwise requests the permission and
        /// returns the new status, keeping the earlier status if the request's answer lacks an
        /// entry for it.
        /// </summary>
        public async Task<PermissionStatus> CheckPermission(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                //Best practice to always check that the key exists
                if (results.ContainsKey(permission))
                    status = results[permission];
            }

            return status;
        }

        /// <summary>
        /// Does the same as the iCloud branch, with three differences: the path is not escaped, the
        /// file name is kept as picked, and a disallowed type is also shown to the user in an alert
        /// on the main page.
        /// </summary>
        public static async Task<FilePickedResult> PickFileUsingPlugin()
        {
            var result = new FilePickedResult();

            var mediaStore = await CrossFilePicker.Current.PickFile();

            if (!string.IsNullOrEmpty(mediaStore?.FileName))
            {
                var dotSplitedPath = mediaStore.FileName.Split('.').Last()?.ToLower();

                var allowedExt = new string[] { "jpg", "jpeg", "png", "pdf", "docx", "doc", "xlsx", "txt" };

                if (allowedExt.Contains(dotSplitedPath))
                {
                    byte[] contentArray;
                    try
                    {
                        contentArray = System.IO.File.ReadAllBytes(mediaStore.FilePath);
                    }
                    catch (Exception)
                    {
                        contentArray = mediaStore.DataArray;
                    }

                    result.Base64String = Convert.ToBase64String(contentArray);
                    result.Info = new FileInfo(mediaStore.FilePath);
                    if (result.Info != null && string.IsNullOrEmpty(result.Info.Extension))
                    {
                        try
                        {
                            result.Info = new FileInfo(mediaStore.FilePath + "." + dotSplitedPath);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }

                    result.Status = true;
                    result.FullName = mediaStore.FileName;
                    result.FileExtension = "." + dotSplitedPath;
                    contentArray = null;
                }
                else
                {
                    result.Status = false;
                    result.ErrorMessage = "Cannot select file of type '" + dotSplitedPath + "'";
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorMessage, "OK");
                }
            }
            else
            {
                result.Status = false;
                result.ErrorMessage = "Unable to pick file";
            }

            return result;
        }
    }
}
