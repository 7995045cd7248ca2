/*
 * Works out the web address to show for a CRM, Fusion or CRM-menu page and sets the flags for no
 * network or no address. The constructor sets the title and starts GetURL without waiting for it.
 * Only the CRM type goes through the service. GetURLAPI fetches the address, publishes it through
 * URL, and caches it as JSON in secure storage, so a later CRM page can show the cached address at
 * once and refresh it in the background.
 */
using Newtonsoft.Json;
using Plugin.SecureStorage;
using System;
using System.Text;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo
{
	class CRMPageViewModel : BaseViewModel
	{
		private string _url;
		public string URL
		{
			get { return _url; }
			set
			{
				if (_url != value)
				{
					_url = value;
					OnPropertyChanged("URL");
				}
			}
		}

		private string _errorMessage;
		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				if (_errorMessage != value)
				{
					_errorMessage = value;
					OnPropertyChanged("ErrorMessage");
				}
			}
		}

		private bool _nointernet;
		public bool NoInternet
		{
			get { return _nointernet; }
			set
			{
				if (_nointernet != value)
				{
					_nointernet = value;
					OnPropertyChanged("NoInternet");
				}
			}
		}
		/// <summary>
		/// Starts true so that the main view is visible until GetURL decides otherwise.
		/// </summary>
		private bool iSMainView = true;
		public bool ISMainView
		{
			get { return iSMainView; }
			set
			{
				if (iSMainView != value)
				{
					iSMainView = value;
					OnPropertyChanged("ISMainView");
				}
			}
		}
		private bool noURL;
		public bool NoURL
		{
			get { return noURL; }
			set
			{
				if (noURL != value)
				{
					noURL = value;
					OnPropertyChanged("NoURL");
				}
			}
		}

		private string pageTitle;
		public string PageTitle
		{
			get { return pageTitle; }
			set
			{
				if (pageTitle != value)
				{
					pageTitle = value;
					OnPropertyChanged("PageTitle");
				}
			}
		}

		private bool _isVisibleStackNavigation = true;
		public bool IsVisibleStackNavigation 
		{
			get { return _isVisibleStackNavigation; }
			set
			{
				if (_isVisibleStackNavigation != value)
				{
					_isVisibleStackNavigation = value;
					OnPropertyChanged("IsVisibleStackNavigation");
				}
			}
		}
		/// <summary>
		/// Each of the three listed page types sets the same title; any other PageType leaves
		/// PageTitle null. URL and the flags are filled in later, because GetURL is async void.
		/// </summary>
		public CRMPageViewModel(string title, PageType pageType = PageType.CRMMenu, string crmUrl = "")
		{
			switch (pageType)
			{
				case PageType.CRM:
					PageTitle = title;
					break;
				case PageType.Fusion:
					PageTitle = title;
					break;
				case PageType.CRMMenu:
					PageTitle = title;
					break;
			}

			GetURL(pageType, crmUrl);
		}

		private async void GetURL(PageType pageType, string crmUrl)
		{
			if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
			{
				NoInternet = true;
				ISMainView = false;
			}
			else
			{
				NoInternet = false;
				ISMainView = true;
				switch (pageType)
				{
					case PageType.CRM:
						// The value is stored as a JSON string, so it is read back with
						// DeserializeObject<string>. The unawaited GetURLAPI call then overwrites
						// URL if the server returns a non-empty address.
						if (CrossSecureStorage.Current.HasKey("crmurl"))
						{
							var json = CrossSecureStorage.Current.GetValue("crmurl");
							URL = JsonConvert.DeserializeObject<string>(json);
							GetURLAPI("CRM");
						}
						else
						{
							var data = await GetURLAPI("CRM");
							if (string.IsNullOrEmpty(data))
							{
								NoURL = true;
								ErrorMessage = "CRM not available now, Please try later!";
								ISMainView = false;
							}
						}
						break;
					case PageType.Fusion:
						// Fusion relies only on the address the caller passed in, and an empty one
						// is treated as unavailable. CRMMenu assigns crmUrl as is, even when it is
						// empty.
						if (string.IsNullOrEmpty(crmUrl))
						{
							NoURL = true;
							ErrorMessage = "FUSION not available now, Please try later!";
							ISMainView = false;
						}
						else
						{
							URL = crmUrl;
						}
						break;
					case PageType.CRMMenu:
						URL = crmUrl;
						break;
				}
			}
		}
		
		/// <summary>
		/// Returns the fetched address, or null for an empty reply or any exception, which is
		/// swallowed. OperationInProgress is cleared on every path.
		/// </summary>
		public async System.Threading.Tasks.Task<string> GetURLAPI(string value)
		{
			OperationInProgress = true;
			try
			{
				string url = Config.GetCRM;
				// The page kind is sent as the query, for example "?url=CRM".
				string querystring = "?url=" + value;

				StringBuilder sbOut = new StringBuilder();
				var crmurl = await ServiceProvider.GetHttpService().GetAsync<string>(querystring, url, sbOut);

				if (!string.IsNullOrEmpty(crmurl))
				{
					URL = crmurl;
					try
					{
						// Serialised to a JSON string literal, so abc is stored as "abc" with
						// quotes, matching how GetURL reads it back. Values other than CRM and
						// FUSION are returned but not cached.
						string data = JsonConvert.SerializeObject(crmurl);
						switch (value)
						{
							case "CRM":
								CrossSecureStorage.Current.SetValue("crmurl", data);
								break;
							case "FUSION":
								CrossSecureStorage.Current.SetValue("fusionurl", data);
								break;
						}

					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
					return crmurl;
				}
			}
			catch (Exception)
			{ }
			finally
			{
				OperationInProgress = false;
			}

			return null;
		}

	}
}
