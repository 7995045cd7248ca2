/*
 * Loads the CRM menu, shows it flat and grouped by header, and keeps the last list received from
 * the server in secure storage under "crmmenulist". The constructor starts GetMenuItems without
 * waiting for it. With no network it only sets flags. Otherwise a cached list is shown at once and
 * then refreshed from the server, and an empty cache fetches from the server straight away.
 * GetCRMMenuItems is the one place that calls the service, fills both lists and writes the cache,
 * and GetServerMenuItems turns a null result from it into the error state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using Xamarin.Forms;
using Newtonsoft.Json;
using JalveTo.Services;

namespace JalveTo
{
	public class CRMMenuViewModel : BaseViewModel
	{
		/// <summary>
		/// The flat list as received; CrmMenuGroupItems is always rebuilt from it whenever it is
		/// replaced and not null.
		/// </summary>
		private List<CRMMenus> _crmMenuItems = new List<CRMMenus>();
		public List<CRMMenus> CrmMenuItems
		{
			get { return _crmMenuItems; }
			set
			{
				if (_crmMenuItems != value)
				{
					_crmMenuItems = value;
					OnPropertyChanged("CrmMenuItems");
				}
			}
		}

		/// <summary>
		/// Built by GroupBy on HeaderName, which keeps the order in which each header first
		/// appears. For example, items with headers A, B, A give two groups: A holding two items,
		/// then B holding one.
		/// </summary>
		private List<System.Linq.IGrouping<string, CRMMenus>> _crmMenuGroupItems = new List<System.Linq.IGrouping<string, CRMMenus>>();
		public List<System.Linq.IGrouping<string, CRMMenus>> CrmMenuGroupItems
		{
			get { return _crmMenuGroupItems; }
			set
			{
				if (_crmMenuGroupItems != value)
				{
					_crmMenuGroupItems = value;
					OnPropertyChanged("CrmMenuGroupItems");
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

		private bool iSMainView;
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
		/// True only while GetCRMMenuItems has its request open; its finally clears it on every
		/// path.
		/// </summary>
		private bool iSActiveIndecaterGrid = false;
		public bool ISActiveIndecaterGrid 
		{
			get { return iSActiveIndecaterGrid; }
			set
			{
				if (iSActiveIndecaterGrid != value)
				{
					iSActiveIndecaterGrid = value;
					OnPropertyChanged("ISActiveIndecaterGrid");
				}
			}
		}
		/// <summary>
		/// GetMenuItems is async void, so the view model is returned before any menu data or error
		/// state has been set.
		/// </summary>
		public CRMMenuViewModel(string title)
		{
			PageTitle = title;
			GetMenuItems();
		}

		private async void GetMenuItems()
		{
			// Without a network, neither the cache nor the server is read, so the lists stay
			// empty.
			if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
			{
				NoInternet = true;
				ISMainView = false;
			}
			else
			{
				NoInternet = false;

				try
				{
					// Cached data is shown first. The unawaited GetCRMMenuItems call then replaces
					// it with fresh server data and rewrites the cache, or leaves it on screen if
					// the server returns nothing.
					if (CrossSecureStorage.Current.HasKey("crmmenulist"))
					{
						var json = CrossSecureStorage.Current.GetValue("crmmenulist");
						CrmMenuItems = JsonConvert.DeserializeObject<List<CRMMenus>>(json);
						ISMainView = true;
						if (CrmMenuItems != null)
						{
							CrmMenuGroupItems = CrmMenuItems.GroupBy(x => x.HeaderName).ToList();
						}
						GetCRMMenuItems();
					}
					else
					{
						GetServerMenuItems();
					}
				}
				catch (Exception ex)
				{
					// Unreadable cached JSON ends up here. The key is removed so that the next run
					// does not fail the same way, and then the server is asked.
					CrossSecureStorage.Current.DeleteKey("crmmenulist");
					GetServerMenuItems();
					Models.Config.WriteLogInfo("CRMMenu", ex.Message, "", "", "CRMMenuViewModel", "");
				}
			}
		}

		/// <summary>
		/// GetCRMMenuItems returns null both for an empty or missing list and for an exception, so
		/// each of these shows the same "not available" message.
		/// </summary>
		private async void GetServerMenuItems()
		{
			var menuListResult = await GetCRMMenuItems();
			if (menuListResult == null)
			{
				NoURL = true;
				ErrorMessage = "CRM Menu items not available now, Please try later!";
				ISMainView = false;
				ISActiveIndecaterGrid = false;
			}
			else
			{
				ISMainView = true;
			}
		}
		/// <summary>
		/// Returns the server list when it has at least one item, and null otherwise. It also sets
		/// both menu properties and the cache as side effects, so callers that ignore the result
		/// still get updated lists.
		/// </summary>
		public async Task<List<CRMMenus>> GetCRMMenuItems()
		{
			ISActiveIndecaterGrid = true;
			OperationInProgress = true;
			try
			{
				string url = Models.Config.GetCRMMenu;
				string querystring = "";
				StringBuilder sbOut = new StringBuilder();
				var menuList = await ServiceProvider.GetHttpService().GetAsync<CRMMenuResponse>(querystring, url, sbOut);

				// An empty list counts as no data and is never cached, so an older cached list
				// stays in storage.
				if (menuList != null && menuList.CRMMenuList != null && menuList.CRMMenuList.Count > 0)
				{
					CrmMenuItems = menuList.CRMMenuList;
					if (CrmMenuItems != null)
					{
						CrmMenuGroupItems = CrmMenuItems.GroupBy(x => x.HeaderName).ToList();
					}
					try
					{
						// A failed cache write is only printed; the fresh list is still shown and
						// returned.
						string data = JsonConvert.SerializeObject(menuList.CRMMenuList);
						CrossSecureStorage.Current.SetValue("crmmenulist", data);

					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
					return menuList.CRMMenuList;
				}
				else if (CrmMenuItems == null || CrmMenuItems.Count == 0)
				{
					// Reached only when the server gave nothing and no cached items are on screen,
					// so a cached menu is not hidden by a failed refresh.
					ISMainView = false;
					ErrorMessage = "CRM Menu items not available now, Please try later!";
				}
			}
			catch (Exception ex)
			{
				Models.Config.WriteLogInfo("CRMMenu_Items", ex.Message, "", "", "CRMMenuViewModel", "");
			}
			finally
			{
				OperationInProgress = false;
				ISActiveIndecaterGrid = false;
			}

			// Reached after a logged exception or an empty reply.
			return null;
		}

	}
}
