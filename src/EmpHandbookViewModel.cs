/*
 * View model of the handbook page. The constructor copies the signed-in user's photo, photo
 * stream, name and id from User into bindable properties once, so later changes to User are not
 * shown. getEmployeeHandbook fetches the handbook from Config.EmployeeHandbookUrl and returns its
 * Base64 text. Every property setter raises PropertyChanged, even when the value does not change.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The PM handbook page: the signed-in user's card and the handbook PDF, fetched as Base64.
    /// </summary>
    public class EmpHandbookViewModel : BaseViewModel
    {
        ImageSource _background;
        ImageSource _userPhoto;
        string _userPhotoStream;
        string _userName;
        string _userId;
        string _message;

        public ImageSource Background
        {
            get => _background;
            set { _background = value; OnPropertyChanged(nameof(Background)); }
        }

        public ImageSource UserPhoto
        {
            get => _userPhoto;
            set { _userPhoto = value; OnPropertyChanged(nameof(UserPhoto)); }
        }

        public string UserPhotoStream
        {
            get => _userPhotoStream;
            set { _userPhotoStream = value; OnPropertyChanged(nameof(UserPhotoStream)); }
        }

        public string UserName
        {
            get => _userName;
            set { _userName = value; OnPropertyChanged(nameof(UserName)); }
        }

        public string UserId
        {
            get => _userId;
            set { _userId = value; OnPropertyChanged(nameof(UserId)); }
        }

        public string Message
        {
            get => _message;
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        public EmpHandbookViewModel()
        {
            UserPhoto = User.Image;
            UserPhotoStream = User.ImageStream;
            UserName = User.Name;
            UserId = User.Id;
        }

        /// <summary>
        /// The handbook PDF as Base64 text, or null when the service gives none.
        /// </summary>
        public async Task<string> getEmployeeHandbook()
        {
            try
            {
                // The call passes an empty first argument and an empty query builder, and reads
                // the response as a plain string.
                var result = await ServiceProvider.GetHttpService().GetAsync<string>("", Config.EmployeeHandbookUrl, new StringBuilder());
                // An empty response becomes null, so callers only need to test for null.
                return string.IsNullOrEmpty(result) ? null : result;
            }
            catch (Exception ex)
            {
                // A failure is logged with its message and stack trace, then null is returned, the
                // same as for an empty handbook.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "EmpHandbook", "");
                return null;
            }
        }
    }
}
