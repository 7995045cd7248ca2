/*
 * Backs the help desk contact screen. The constructor fills the top bar from the current user,
 * starts the contact request, records the network state and starts the background image load,
 * without waiting for either async call. GetHelpDeskInfo replaces ContactList with the service
 * list and copies the email, chat id and VoIP value from its entries into single properties, or
 * switches to the no-data view. SetImages and GetBackgroundImage load the background in two steps,
 * first the local copy and then the service file, with a fallback image if the service call
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JalveTo.Services;
using Xamarin.Forms;
using JalveTo.Models;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace JalveTo
{
	public class ContactHelpdeskViewModel : BaseViewModel
	{
		/// <summary>
		/// Screen id used as the secure-storage key and the image service parameter for this
		/// screen's background.
		/// </summary>
		public const string ScreenID_for_bg = "9";

		#region [ Properties ]


		private ObservableCollection<HelpDeskInfo> _ContactList;
		public ObservableCollection<HelpDeskInfo> ContactList
		{
			get { return _ContactList; }
			set
			{
				if (_ContactList != value)
				{
					_ContactList = value;
					OnPropertyChanged("ContactList");
				}
			}
		}
		private bool _pstnVisible;
		public bool PSTNVisible
		{
			get { return _pstnVisible; }
			set
			{
				if (_pstnVisible != value)
				{
					_pstnVisible = value;
					OnPropertyChanged("PSTNVisible");
				}
			}
		}
		#region Private Properties [BackGround Task]

		private bool _imageoperations = false;
		public bool ImageOperationInProgress
		{
			get { return _imageoperations; }
			set
			{
				if (_imageoperations != value)
				{
					_imageoperations = value;
					OnPropertyChanged("ImageOperationInProgress");
				}
			}
		}

		private string _errormessage;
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
		private ImageSource _background;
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
		#endregion
		#region Private Properties [TopBar]

		/// <summary>
		/// Raised by GetHelpDeskInfo during its request and cleared in its finally.
		/// GetBackgroundImage's finally also clears it, so whichever finishes first can end the
		/// busy state.
		/// </summary>
		private bool _operations;
		public bool OperationInProgress
		{
			get { return _operations; }
			set
			{
				if (_operations != value)
				{
					_operations = value;
					OnPropertyChanged("OperationInProgress");
				}
			}
		}
		private ImageSource _userphoto;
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
		private string _username;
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
		private string _userid;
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
		#endregion
		#region Private Properties [Help desk info]

		private string _email;
		public string Email
		{
			get { return _email; }
			set
			{
				if (_email != value)
				{
					_email = value;
					OnPropertyChanged("Email");
				}
			}
		}
		private string _voip;
		public string Voip
		{
			get { return _voip; }
			set
			{
				if (_voip != value)
				{
					_voip = value;
					OnPropertyChanged("Voip");
				}
			}
		}
		private string _chatId;
		public string ChatId
		{
			get { return _chatId; }
			set
			{
				if (_chatId != value)
				{
					_chatId = value;
					OnPropertyChanged("ChatId");
				}
			}
		}
		/// <summary>
		/// NoData and DataView are set together by GetHelpDeskInfo; an exception sets neither.
		/// </summary>
		private bool _nodata;
		public bool NoData
		{
			get { return _nodata; }
			set
			{
				if (_nodata != value)
				{
					_nodata = value;
					OnPropertyChanged("NoData");
				}
			}
		}
		private bool _dataview;
		public bool DataView
		{
			get { return _dataview; }
			set
			{
				if (_dataview != value)
				{
					_dataview = value;
					OnPropertyChanged("DataView");
				}
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// ContactList starts as an empty collection so that the list binds before the reply
		/// arrives. GetHelpDeskInfo and SetImages run on without being awaited, so the constructor
		/// returns before either finishes.
		/// </summary>
		public ContactHelpdeskViewModel()
		{
			ContactList = new ObservableCollection<HelpDeskInfo>();
			UserPhoto = User.Image;
			UserName = User.Name;
			UserId = User.Id;
			GetHelpDeskInfo();
			if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
			{
				NoInternet = true;
			}
			else
			{
				NoInternet = false;
			}
			SetImages();
		}
		///<summary>
		///ServiceCall for GetHelpDeskInfo
		///</summary>
		/// 
		public async Task<ObservableCollection<HelpDeskInfo>> GetHelpDeskInfo()
		{
			try
			{
				string url = Config.GetHelpDeskUrl;
				string querystring = "";
				OperationInProgress = true;
				StringBuilder sb = new StringBuilder();
				var helpdeskinfo = await ServiceProvider.GetHttpService().GetAsync<HelpDeskInfoList>(querystring, url, sb);
				if (helpdeskinfo != null && helpdeskinfo.HelpDeskInfoResult != null)
				{
					DataView = true;
					ContactList = new ObservableCollection<HelpDeskInfo>(helpdeskinfo.HelpDeskInfoResult);
					// Each pass overwrites the three single values, so the last entry wins. With
					// two entries, Email, ChatId and Voip end up holding the second entry's
					// values. An empty list leaves them unchanged while DataView is still true.
					foreach (var x in ContactList)
					{
						Email = x.Email;
						ChatId = x.ChatId;
						Voip = x.Voip;
					}
					return ContactList;
				}
				else
				{
					// This branch does not return, so it goes on to the final return, which also
					// replaces ContactList with an empty collection.
					DataView = false;
					NoData = true;
				}
			}
			catch (Exception ex)
			{
				Config.WriteLogInfo("GetHelpDeskInfo", ex.Message, "", "", "ContactHelpDeskPageViewModel", "");
			}
			finally
			{
				OperationInProgress = false;
			}
			// Reached after a null reply or a logged exception. It assigns ContactList an empty
			// collection, which raises a change notification, and returns that same collection.
			return ContactList = new ObservableCollection<HelpDeskInfo>(new List<HelpDeskInfo>());
		}
		#region [ Private Methods ]
		private async void SetImages()
		{
			try
			{
				string imagename = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
				//if Image is null, it shows the default background. Once got image from service, it will be updated.
				if (!string.IsNullOrEmpty(imagename) && Background == null)
				{
					Background = ImageSource.FromFile(imagename);
				}
				await GetImageTask.CheckInconsistency(ScreenID_for_bg);

				string imagenameservice = await GetBackgroundImage(ScreenID_for_bg);
				if (!string.IsNullOrEmpty(imagenameservice))
				{
					Background = ImageSource.FromFile(imagenameservice);
				}
			}
			catch (Exception ex)
			{
				Config.WriteLogInfo("SetImages", ex.Message, "", "", "ContactHelpDeskPageViewModel", "");
			}
		}

		public async Task<string> GetBackgroundImage(string screenid)
		{
			// Declared outside the try so that the catch clears ImageOperationInProgress only when
			// this call was the one that turned it on.
			bool running = false;
			try
			{
				string imageid = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
				if (imageid == string.Empty)
				{
					ImageOperationInProgress = true;
					running = true;
				}
				string filename = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, imageid, Config.Scale);
				if (running)
				{
					ImageOperationInProgress = false;
				}
				return filename;
			}
			catch (Exception ex)
			{
				Config.WriteLogInfo("GetBackgroundImage", ex.Message, "", "", "ContactHelpDeskPageViewModel", "");
				if (running)
				{
					ImageOperationInProgress = false;
				}
				// If the service call throws, the app's default background file is used instead.
				return App.BgAppReport();
			}
			finally
			{
				// Clears OperationInProgress on every path, including when the image lookup ends
				// before the help desk request.
				OperationInProgress = false;
			}
		}
		#endregion
	}
}
