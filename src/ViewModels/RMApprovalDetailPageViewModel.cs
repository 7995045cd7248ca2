/*
 * Backs a detail page where one transaction is approved or rejected and the outcome is shown as a
 * one-line message. InitialiseViewModel only starts the background image load. setRMApproval
 * builds a request from RMDetails and Action, posts it to Config.RMAppUrls, and passes any
 * response to FormatResult, which writes Result. RMDetails must hold a name and transaction number
 * before posting, because both the request body and every result message read them.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class RMApprovalDetailPageViewModel: BaseViewModel
	{
		#region Fields
		/// <summary>
		/// Sent as the request's status field. FormatResult writes an approved or rejected message
		/// only when this equals "APV" or "DNY".
		/// </summary>
		string _action = "APR";
		string _comments = "";
		/// <summary>
		/// Used as the screen key for both the cached background lookup and the secure-storage key
		/// that holds that image's version.
		/// </summary>
		public const string ScreenID_for_bg = "22";
		bool _imageoperations;
		/// <summary>
		/// Starts as an empty instance, so ListHeight's null check only matters once something
		/// assigns null here.
		/// </summary>
		GetProcessTransactionDetails _rmDetails = new GetProcessTransactionDetails();
		string _errormessage;
		string _leftarrow;
		string _rightarrow;
		ImageSource _background;

		string _result;
		#endregion
		#region Properties

		public string Action
		{
			get => _action;
			set
			{
				if (_action != value)
				{
					_action = value;
					OnPropertyChanged("Action");
				}
			}
		}
		public bool ImageOperationInProgress
		{
			get => _imageoperations;
			set
			{
				if (_imageoperations != value)
				{
					_imageoperations = value;
					OnPropertyChanged(nameof(ImageOperationInProgress));
				}
			}
		}
		public string ErrorMessage
		{
			get
			{
				return _errormessage;
			}
			set
			{
				if (_errormessage != value)
				{
					_errormessage = value;
					OnPropertyChanged(nameof(ErrorMessage));
				}
			}
		}
		public string LeftArrow
		{
			get => _leftarrow;
			set
			{
				if (_leftarrow != value)
				{
					_leftarrow = value;
					OnPropertyChanged("LeftArrow");
				}
			}
		}
		public string RightArrow
		{
			get => _rightarrow;
			set
			{
				if (_rightarrow != value)
				{
					_rightarrow = value;
					OnPropertyChanged("RightArrow");
				}
			}
		}
		public string Comments
		{
			get => _comments;
			set
			{
				if (_comments != value)
				{
					_comments = value;
					OnPropertyChanged("Comments");
				}
			}
		}

		public ImageSource Background
		{
			get => _background;
			set
			{
				if (_background != value)
				{
					_background = value;
					OnPropertyChanged(nameof(Background));
				}
			}
		}
		public GetProcessTransactionDetails RMDetails
		{
			get => _rmDetails;
			set
			{
				if (_rmDetails != value)
				{
					_rmDetails = value;
					OnPropertyChanged(nameof(RMDetails));
				}
			}
		}
		public string Result
		{
			get => _result;
			set
			{
				if (_result != value)
				{
					_result = value;
					OnPropertyChanged(nameof(Result));
				}
			}
		}

		/// <summary>
		/// Traced: 0 when there are no details or no report list; 80 when the list holds exactly
		/// two entries (2 - 1 == 1); 320 for any other count, including one or three.
		/// </summary>
		public int ListHeight
		{
			get
			{
				if (RMDetails == null || RMDetails.hrReportTrans == null) return 0;
				else
					if (RMDetails.hrReportTrans.Count - 1 == 1)
					return 80;
				else
					return 320;
			}
		}

		#endregion
		#region Constructor.

		public RMApprovalDetailPageViewModel()
		{


		}
		public void RMApprovalReportViewModel()
		{



		}
		#endregion

		#region InitMethods

		/// <summary>
		/// Async void, so a caller cannot await it. It only starts SetImages, which sets Background
		/// later.
		/// </summary>
		public async void InitialiseViewModel()
		{

			SetImages();
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// The message builder collects error text from the HTTP service. A non-null RMResult goes
		/// to FormatResult. Otherwise that text becomes both ErrorMessage and Result, so the page
		/// shows it in the result area.
		/// </summary>
		public async Task setRMApproval()
		{


			OperationInProgress = true;
			string url = Config.RMAppUrls;
			var message = new StringBuilder();
			RMResult result = await ServiceProvider.GetHttpService().PostAsync<RMResult>(HttpMethod.Post, Common.Serialise(GetRMApproval()), url, message, true, true);

			if (result != null && result.GetType() == typeof(RMResult))
			{
				FormatResult(result);
			}
			else
			{
				ErrorMessage = message.ToString();
				Result = ErrorMessage;

			}
			OperationInProgress = false;
		}
		#endregion
		#region TransactionMethods
		/// <summary>
		/// Returns null if building the body throws, for example when RMDetails is null.
		/// </summary>
		public RMApprovals GetRMApproval()
		{
			try
			{
				return new RMApprovals
				{
					Transactionreq = new Transactionreq
					{
						consumername = "JalveTo",
						employeeid = Config.UserId,
						TransactionNumber = RMDetails.transactionNumber.ToString(),
						status = Action,
					}
				};
			}
			catch (Exception e)
			{
				return null;
			}
		}

		/// <summary>
		/// App.IsFirstTime is set before any check, so every call sets it, failures included. After
		/// a success with an Action other than "APV" or "DNY", Result keeps its previous value.
		/// </summary>
		private void FormatResult(RMResult result)
		{
			App.IsFirstTime = true;
			if (result != null && result.hrmsresponse != null && result.hrmsresponse.success != null)
			{
				if (Convert.ToBoolean(result.hrmsresponse.success))
				{
					if (Action == "APV")
					{
						Result = RMDetails.name + "'s request of  " + RMDetails.transactionNumber.ToString() + " is approved";
					}
					else if (Action == "DNY")
					{
						Result =
						RMDetails.name + "'s request of " + RMDetails.transactionNumber.ToString() + " is rejected";
					}

					// Runs after any successful response, whatever the Action, and passes 1 for
					// the RM approval category.
					DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.RMApproval, 1);
				}
				else
				{
					Result =
					RMDetails.name + "'s request of " + RMDetails.transactionNumber.ToString() + " has failed";
				}

			}
			else
			{
				// A missing response body or success field gives the same text as an explicit
				// failure.
				Result =
				RMDetails.name + "'s request of " + RMDetails.transactionNumber.ToString() + " has failed";
			}
		}
		#endregion
		#region ImageUtilities

		/// <summary>
		/// Two stages. First, the locally cached image is shown only if nothing is shown yet. Then,
		/// after the consistency check, any non-empty path from GetBackgroundImage replaces it.
		/// Exceptions are swallowed, leaving whatever Background already holds.
		/// </summary>
		async void SetImages()
		{
			try
			{
				string image = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
				if (!string.IsNullOrEmpty(image) && Background == null)
				{
					Background = ImageSource.FromFile(image);
				}
				await GetImageTask.CheckInconsistency(ScreenID_for_bg);
				string img = await GetBackgroundImage(ScreenID_for_bg);
				if (!string.IsNullOrEmpty(img))
				{
					Background = ImageSource.FromFile(img);
				}
			}
			catch (Exception ex)
			{

			}
		}
		/// <summary>
		/// The stored version is empty when the key is absent. Any exception returns
		/// App.BgAppReportDetails() instead of a downloaded path.
		/// </summary>
		public async Task<string> GetBackgroundImage(string screenid)
		{
			try
			{
				string version = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
				return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, version, Config.Scale);
			}
			catch (Exception e)
			{
				return App.BgAppReportDetails();
			}

		}
		#endregion

	}
}
