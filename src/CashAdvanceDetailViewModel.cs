/*
 * Holds one cash advance under review and drives the approver's actions on it. Its line
 * attachments are fetched by advance id, which also picks up the project id. A single attachment
 * file is downloaded by name. The background image is loaded first from a local copy and then from
 * the image service. Approve, deny or send-back is submitted as a payload built from the advance's
 * status and the chosen Action, and the outcome is turned into a readable Result message.
 * CashAdvance and Action must be set before GetCashAdvanceLineDetails, SetCashAdvanceApproval or
 * GetCashAdvanceApproval are used, because those methods read them.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
	public class CashAdvanceDetailViewModel : BaseViewModel
	{
		/// <summary>
		/// Screen id used both as the secure-storage key for this screen's background image id and
		/// as the image service's screen parameter.
		/// </summary>
		public const string ScreenID_for_bg = "6";
		/// <summary>
		/// Approval action code; "APR" approves, "DNY" denies and "SBR" sends back, as mapped in
		/// GetCashAdvanceApproval.
		/// </summary>
		string _action = "APR";
		public string Action
		{
			get { return _action; }
			set
			{
				if (_action != value)
				{
					_action = value;
					OnPropertyChanged("Action");
				}
			}
		}
		#region Public Properties [BackGround Task]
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
		private string _comments = "";
		public string Comments
		{
			get { return _comments; }
			set
			{
				if (_comments != value)
				{
					_comments = value;
					OnPropertyChanged("Comments");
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
		private string _result;
		public string Result
		{
			get { return _result; }
			set
			{
				if (_result != value)
				{
					_result = value;
					OnPropertyChanged("Result");
				}
			}
		}
		private bool _attch;
		public bool Attach
		{
			get { return _attch; }
			set
			{
				if (_attch != value)
				{
					_attch = value;
					OnPropertyChanged("Attach");
				}
			}
		}
        
		private string _project_id;
		public string Project_ID
		{
		get { return _project_id; }
		set
		{
		if (_project_id != value)
		{
		_project_id = value;
		OnPropertyChanged("Project_ID");
		}
		}
		}
		#endregion
		#region [ Public Properties ]


		/// <summary>
		/// Initialised to empty objects so that bindings and TOTAL_AMT can read them before any
		/// data is assigned.
		/// </summary>
		private CashAdvance_SelectOutput _CashAdvance = new CashAdvance_SelectOutput();
		private ObservableCollection<CashAdvanceFileOut> _CashAdvanceAttachment = new ObservableCollection<CashAdvanceFileOut>();
		public CashAdvanceDetailViewModel()
		{
			
		}
		
		public CashAdvance_SelectOutput CashAdvance
		{
			get
			{
				return _CashAdvance;
			}
			set
			{
				if (_CashAdvance != value)
				{
					_CashAdvance = value;
					OnPropertyChanged("CashAdvance");
					OnPropertyChanged("ListHeight");
				}
			}
		}
		public ObservableCollection<CashAdvanceFileOut> CashAdvanceAttachment
		{
			get
			{
				return _CashAdvanceAttachment;
			}
			set
			{
				if (_CashAdvanceAttachment != value)
				{
					_CashAdvanceAttachment = value;
					OnPropertyChanged("CashAdvanceAttachment");
					OnPropertyChanged("ListHeight");
				}
			}
		}
		/// <summary>
		/// Read-only text joining the currency and the amount with two spaces, for example
		/// CURRENCY_CD "USD" and TOTAL_AMT 120 give "USD  120". It raises no change notification of
		/// its own.
		/// </summary>
		public string TOTAL_AMT
		{
			get
			{
				return CashAdvance.CURRENCY_CD + "  " + CashAdvance.TOTAL_AMT;
			}
		}
		/// <summary>
		/// A fixed height; replacing CashAdvance or CashAdvanceAttachment still raises ListHeight,
		/// so bindings read it again and get the same 47.
		/// </summary>
		public int ListHeight
		{
			get
			{
				return 47;
			}
		}
		public void refresh()
		{
			InitialiseViewModel();
		}

		public async void InitialiseViewModel()
		{
		}

		/// <summary>
		/// Every path returns a collection, never null. A service failure puts the service message
		/// into ErrorMessage and returns an empty collection, and an exception is logged and also
		/// gives an empty one.
		/// </summary>
		public async Task<ObservableCollection<CashAdvanceFileOut>> GetCashAdvanceLineDetails()
		{
			OperationInProgress = true;
			try
			{
				string url = Config.GetCashAdvanceList;
				string querystring = "?uid=" + Models.Config.UserId + "&advid=" + CashAdvance.ADVANCE_ID;
				StringBuilder message = new StringBuilder();
				var output = await ServiceProvider.GetHttpService().GetAsync<CashAdvanceDetailsRootObject>(querystring, url, message);
				// PROJECT_ID is taken whenever the reply carries it, even if the attachment
				// collection turns out to be missing.
				if (output?.SelectCashAdvanceReviewOutputCollection?.SelectCashAdvanceReviewOutput?.PROJECT_ID != null)
				{
					Project_ID = output.SelectCashAdvanceReviewOutputCollection.SelectCashAdvanceReviewOutput.PROJECT_ID;
				}
				// A reply whose outer review collection is null throws inside this test and ends
				// in the catch, so the result is an empty collection.
				if (output != null && output.GetType() == typeof(CashAdvanceDetailsRootObject) && output.SelectCashAdvanceReviewOutputCollection.CashAdvanceCollection != null)
				{
					return new ObservableCollection<CashAdvanceFileOut>(output?.SelectCashAdvanceReviewOutputCollection?.CashAdvanceCollection?.CashAdvanceFileOut);
				}
				else
				{
					ErrorMessage = message.ToString();
					return new ObservableCollection<CashAdvanceFileOut>();
				}
			}
			catch (Exception ex)
			{
				Models.Config.WriteLogInfo("GetCashAdvanceLineDetails", ex.Message, "", "", "CashAdvanceDetailsPageViewModel", "");
			}
			finally
			{
				OperationInProgress = false;
			}
			return new ObservableCollection<CashAdvanceFileOut>();
		}
		/// <summary>
		/// Shows the locally stored background first, but only if none is shown yet, then checks
		/// the local image store, and then replaces the background with whatever file the image
		/// service returns. Any exception is logged and the current background is kept.
		/// </summary>
		private async void SetImages()
		{
			try
			{
				string imagename = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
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
				Config.WriteLogInfo("SetImage", ex.Message, "", "", "CashAdvanceDetailsPageViewModel", "");
			}

		}
		/// <summary>
		/// The file is requested by name with module "CA". On failure, null is returned and the
		/// service message is copied into both ErrorMessage and Result.
		/// </summary>
		public async Task<Attachment> GetAttachmentStream(string filename)
		{
			string url = Config.GetAttachment;
			StringBuilder message = new StringBuilder();
			CFile f = new CFile();
			CAttachment att = new CAttachment();
			att.FileName = filename;
			att.Module = "CA";
			f.File = att;
			File output = await ServiceProvider.GetHttpService().PostAsync<File>(HttpMethod.Post, Common.Serialise(f), url, message);
			if (output != null && output.GetType() == typeof(File))
			{
				return output.Attachment;
			}
			else
			{
				ErrorMessage = message.ToString();
				Result = ErrorMessage;
				return null;
			}
		}
		/// <summary>
		/// An empty stored image id means no image is held for this screen yet, so
		/// ImageOperationInProgress is shown only in that case while the image is fetched. On an
		/// exception it is cleared, and the default background file from App.BgAppReportDetails is
		/// returned instead.
		/// </summary>
		public async Task<string> GetBackgroundImage(string screenid)
		{
			try
			{
				bool running = false;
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
				Config.WriteLogInfo("SetBackgroundImage", ex.Message, "", "", "CashAdvanceDetailsPageViewModel", "");
				ImageOperationInProgress = false;
				return App.BgAppReportDetails();
			}
			finally
			{
				OperationInProgress = false;
			}
		}
		/// <summary>
		/// Sends the payload from GetCashAdvanceApproval to the cash advance list address with HTTP
		/// DELETE. A typed reply goes to FormatResult; otherwise the service message becomes both
		/// ErrorMessage and Result.
		/// </summary>
		public async Task SetCashAdvanceApproval()
		{
			OperationInProgress = true;
			string url = Config.GetCashAdvanceList;
			StringBuilder message = new StringBuilder();
			CashAdvanceResult output = await ServiceProvider.GetHttpService().PostAsync<CashAdvanceResult>(HttpMethod.Delete, Common.Serialise(GetCashAdvanceApproval()), url, message);
			if (output != null && output.GetType() == typeof(CashAdvanceResult))
			{
				FormatResult(output);
			}
			else
			{
				ErrorMessage = message.ToString();
				Result = ErrorMessage;
			}
			OperationInProgress = false;
		}

		/// <summary>
		/// Builds the user-facing Result from Action, and lowers the pending cash-advance count by
		/// one on every success. For example, Action "DNY" with TOTAL_AMT 250 gives "&lt;name&gt;'s
		/// Claim for 250 is rejected". Any action other than APR or DNY is reported as sent back.
		/// App.IsFirstTime is set whether the action succeeded or failed.
		/// </summary>
		private void FormatResult(CashAdvanceResult expenseresult)
		{
			App.IsFirstTime = true;
			if (expenseresult.Success)
			{
				if (Action == "APR")
				{
					Result = CashAdvance.NAME_DISPLAY + "'s Claim for " + CashAdvance.TOTAL_AMT + " is approved";
					DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.CashAdvance,1);
				}
				else if (Action == "DNY")
				{
					Result = CashAdvance.NAME_DISPLAY + "'s Claim for " + CashAdvance.TOTAL_AMT + " is rejected";
					DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.CashAdvance,1);
				}
				else
				{
					Result = CashAdvance.NAME_DISPLAY + "'s Claim for " + CashAdvance.TOTAL_AMT + " is send back to requestor";
					DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.CashAdvance,1);
				}
			}
			else
			{
				Result = CashAdvance.NAME_DISPLAY + "'s Claim for " + CashAdvance.TOTAL_AMT + " has failed";
			}

		}

		/// <summary>
		/// Only statuses "SUB" and "PAR" and actions APR, DNY and SBR set appclassmethod and
		/// actionnamea. Any other combination returns a payload without them. Returns null if
		/// building the payload throws.
		/// </summary>
		public CashAdvanceApproval GetCashAdvanceApproval()
		{
			try
			{
				CashAdvanceApproval exapp = new CashAdvanceApproval();
				exapp.CA = new CA();
				exapp.CA.uid = Config.UserId;
				exapp.CA.advid = CashAdvance.ADVANCE_ID;
				exapp.CA.actionname = Action;
				exapp.CA.exlinestaus = CashAdvance.ADVANCE_STATUS;
				exapp.CA.comments = Comments;
				switch (CashAdvance.ADVANCE_STATUS)
				{
					case "SUB":
						switch (Action)
						{
							case "APR":
								exapp.CA.appclassmethod = "Review";
								exapp.CA.actionnamea = "APR";
								// A submitted advance being approved is sent as a review:
								// actionnamea keeps "APR", while actionname is overwritten from
								// "APR" to "REV".
								exapp.CA.actionname = "REV";
								break;
							case "DNY":
								exapp.CA.appclassmethod = "Deny";
								exapp.CA.actionnamea = "DNY";
								break;
							case "SBR":
								exapp.CA.appclassmethod = "SendBackForRevisionAll";
								exapp.CA.actionnamea = "SBR";
								break;
						}
						break;
					case "PAR":
						switch (Action)
						{
							case "APR":
								// An advance in "PAR" status is approved directly with "Approve",
								// and actionname stays "APR".
								exapp.CA.appclassmethod = "Approve";
								exapp.CA.actionnamea = "APR";
								break;
							case "DNY":
								exapp.CA.appclassmethod = "Deny";
								exapp.CA.actionnamea = "DNY";
								break;
							case "SBR":
								exapp.CA.appclassmethod = "SendBackForRevisionAll";
								exapp.CA.actionnamea = "SBR";
								break;
						}
						break;
				}
				return exapp;
			}
			catch (Exception ex)
			{
				Config.WriteLogInfo("GetCashAdvanceApproval", ex.Message, "", "", "CashAdvanceDetailsPageViewModel", "");
				return null;
			}

		}
        #endregion
	}
}
