/*
 * Loads the details of one comp-off request as soon as it is constructed. The constructor starts
 * an async void load without awaiting it, so the properties fill in afterwards and the page must
 * bind to them rather than read them at once. The first entry of the reply's compOffDetails
 * becomes CompOffDetails, and its approvalStatus is copied to CompOffstatus. Each setter raises a
 * change only when the value differs.
 */
using System;
using System.Linq;
using System.Text;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using JalveTo.Services;

namespace JalveTo.ViewModels.CompOffVM
{
    /// <summary>
    /// View model of one comp-off request's details (CompOffHistoryDetailsPage), loaded from
    /// Config.GetEmpCompDetails.
    /// </summary>
    public class CompOffEmpHistoryDtlsVM : BaseViewModel
    {
        CompOffHistory _compOffDetails;
        public CompOffHistory CompOffDetails { get { return _compOffDetails; } set { if (_compOffDetails != value) { _compOffDetails = value; OnPropertyChanged("CompOffDetails"); } } }
        string _compOffstatus;
        public string CompOffstatus { get { return _compOffstatus; } set { if (_compOffstatus != value) { _compOffstatus = value; OnPropertyChanged("CompOffstatus"); } } }
        bool _isOperationProgress;
        public bool IsOperationProgress { get { return _isOperationProgress; } set { if (_isOperationProgress != value) { _isOperationProgress = value; OnPropertyChanged("IsOperationProgress"); } } }
        bool _isNoData;
        public bool IsNoData { get { return _isNoData; } set { if (_isNoData != value) { _isNoData = value; OnPropertyChanged("IsNoData"); } } }
        string _errorMessage;
        public string ErrorMessage { get { return _errorMessage; } set { if (_errorMessage != value) { _errorMessage = value; OnPropertyChanged("ErrorMessage"); } } }

        public CompOffEmpHistoryDtlsVM(string compOffId)
        {
            GetCompOffDetails(compOffId);
        }

        async void GetCompOffDetails(string compOffId)
        {
            IsOperationProgress = true;
            try
            {
                // The request ID is sent as the compOffReqId query argument.
                var response = await ServiceProvider.GetHttpService().GetAsync<EmpCompOffDetailsResponseInfo>("?compOffReqId=" + compOffId, Config.GetEmpCompDetails, new StringBuilder());
                CompOffDetails = response?.empCompOffDetailsResponse?.compOffDetails?.FirstOrDefault();
                if (CompOffDetails != null)
                {
                    CompOffstatus = CompOffDetails.approvalStatus;
                    IsNoData = false;
                }
                else
                {
                    // With no details, the service's own message is preferred; "No data available"
                    // is used only when the reply has none.
                    ErrorMessage = response?.empCompOffDetailsResponse?.message ?? "No data available";
                    IsNoData = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged. IsNoData and ErrorMessage keep their values, so the
                // page may show neither data nor an error.
                Config.WriteLogInfo("CompoffHistory", ex.Message, "", "", "CompOffEmpHistoryDtlsVM", "");
            }
            finally
            {
                IsOperationProgress = false;
            }
        }
    }
}
