/*
 * Submits a list of hiring-manager feedback entries for a weekly assessment and reports the
 * outcome through Message. The constructor fills the user's ID, name and photo from the static
 * User model and sets NoInternet from current reachability. SubmitForm serialises the whole list
 * in one POST and holds OperationInProgress true while the call runs. Background helpers load a
 * cached image and then a fetched one for the screen key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
   public class WeeklyAssess_FeedbackFormVM : BaseViewModel
    {
		private ImageSource _background;

		private int _pendingrequests;

		/// <summary>
		/// Screen key used for the cached background lookup, the secure-storage key and the remote
		/// image request.
		/// </summary>
		public const string ScreenID_for_bg = "5";

		string _errormessage;

		string _userid;
		public string UserId
		{
			get { return _userid; }
			set
			{
				if (_userid != value)
				{
					_userid = value;
					OnPropertyChanged("UserId");
				}
			}
		}
		ImageSource _userphoto;
		public ImageSource UserPhoto
		{
			get { return _userphoto; }
			set
			{
				if (_userphoto != value)
				{
					_userphoto = value;
					OnPropertyChanged("UserPhoto");
				}
			}
		}
		public string ErrorMessage
		{
			get { return _errormessage; }
			set
			{
				if (_errormessage != value)
				{
					_errormessage = value;
					OnPropertyChanged("ErrorMessage");
				}
			}
		}
		public ImageSource Background
		{
			get { return _background; }
			set
			{
				if (_background != value)
				{
					_background = value;
					OnPropertyChanged("Background");
				}
			}
		}

		string _message;
		public string Message
		{
			get { return _message; }
			set
			{
				if (_message != value)
				{
					_message = value;
					OnPropertyChanged("Message");
				}
			}
		}

		public WeeklyAssess_FeedbackFormVM()
        {
			UserPhoto = Models.User.Image;
			UserName = Models.User.Name;
			UserId = Models.User.Id;
			Networkcheck();
		}

		/// <summary>
		/// Sets NoInternet once from current reachability and is not re-run before SubmitForm.
		/// </summary>
		private void Networkcheck()
		{
			if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
			{
				NoInternet = true;
			}
			else
			{
				NoInternet = false;
			}
		}
		/// <summary>
		/// Message gets the success text only when a ResponseData reply arrives with successflag
		/// true. Any other reply, null, or exception gives the retry text.
		/// </summary>
		public async Task SubmitForm(List<HiringManagerFeedbackSubmit> Input)
		{
			try
			{
				OperationInProgress = true;
				string url = Config.PostHiringManagerFeedbackUrl;
				StringBuilder message = new StringBuilder();
				// The whole list is sent as one serialised body in a single request.
				var Result = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(System.Net.Http.HttpMethod.
					Post, Tasks.Common.Serialise(Input), url, message, true, true);
				if (Result != null && Result.GetType() == typeof(ResponseData) && Result.successflag == true)
				{
					Message = "Your feedback has been submitted";
				}
				else
				{
					Message = "Sorry! Please try again later";
				}

			}
			catch (Exception ex)
			{
				// When an exception is caught, Message is set to the retry message.
				Message = "Sorry! Please try again later";
				JalveTo.Models.Config.WriteLogInfo("Supervisor weekly feedback", ex.Message, "", "", "FormSubmission", "");
			}
			// Reached on both paths because the catch handles every exception, so the progress
			// flag is always cleared.
			OperationInProgress = false;
		}

		string _username;
		public string UserName
		{
			get { return _username; }
			set
			{
				if (_username != value)
				{
					_username = value;
					OnPropertyChanged("UserName");
				}
			}
		}

		/// <summary>
		/// Shows the cached file only when no background is set, then replaces it with a fetched
		/// path if one is non-empty. Any exception is swallowed without logging.
		/// </summary>
		private async void SetImages()
		{
			try
			{
				string filepath = await Tasks.GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");

				if (!string.IsNullOrEmpty(filepath))
				{
					if (Background == null)
					{
						Background = ImageSource.FromFile(filepath);
					}
				}

				await Tasks.GetImageTask.CheckInconsistency(ScreenID_for_bg);
				string path = await GetBackgroundImage(ScreenID_for_bg);
				if (!string.IsNullOrEmpty(path))
				{
					Background = ImageSource.FromFile(path);
				}
			}

			catch (Exception ex)
			{
			}
		}
		public async Task<string> GetBackgroundImage(string screenid)
		{
			try
			{
				// Uses an empty identifier when secure storage has no entry for the screen key.
				// Any exception returns App.BgAppReport()'s result instead.
				string id = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
				return await Tasks.GetImageTask.GetImage(Config.Appid, Config.Version, screenid, id, Config.Scale);
			}
			catch (Exception ex)
			{
				return App.BgAppReport();
			}
		}
	}
}
