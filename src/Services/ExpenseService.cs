/*
 * Talks to the expense back end on behalf of the current user. It reads the history list and the
 * details of one sheet, looks up the base currency, and posts create, line-delete,
 * attachment-delete and submit requests. Every call goes through the HTTP service, timeout and
 * cancellation token inherited from Service; the posting methods first replace the token source,
 * so an earlier Cancel no longer affects them. Submission has two steps: the expense is posted to
 * the create endpoint, then the key that comes back is sent to the submit endpoint. Exceptions are
 * caught and turned into null, empty or false results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Models.APIRequestResponse.Request;
using JalveTo.Models.APIRequestResponse.Response;
using JalveTo.Models.Generics;
using Xamarin.Forms;

namespace JalveTo.Services
{
    public class ExpenseService : Service, IExpenseService
    {
        /// <summary>
        /// Each URL is copied from Config when an instance is created.
        /// </summary>
        private string getSubmittedExpenseUrl = Config.ExpenseHistoryUrl;
        private string createExpenseUrl = Config.CreateExpenseUrl;
        private string submitExpenseUrl = Config.SubmitExpenseUrl;
        private string GetExpenseHistoryDetail = Config.GetExpenseHistoryDetail;
        private string GetEmployeeBaseCurrencyUrl = Config.ExpenseEmployeeBaseCurrencyUrl;

        /// <summary>
        /// Returns the ticket built from one sheet's detail response, or null when the call fails,
        /// the body is empty, or conversion throws.
        /// </summary>
        public async Task<ExpenseTicket> GetSubmittedExpenseDetails(string sheetID) 
        {
            ExpenseTicket exp = null;
           

            string t = sheetID;
            
            // The sheet ID is broadcast through MessagingCenter before the request is made, so
            // subscribers receive it even if the fetch later fails.
            MessagingCenter.Send<ExpenseService, string>(this, "SheetID", t );
            
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                Dictionary<string, string> consumerList = new Dictionary<string, string>();
                consumerList.Add("consumer", "JalveTo");
                consumerList.Add("SheetID",sheetID);
              

                ServiceResponse serviceResponse = await _httpService.GetAsync(GetExpenseHistoryDetail, _timeOut, _cTokenSource.Token, stringBuilder, consumerList);
                if (serviceResponse != null && serviceResponse.IsSuccess && !string.IsNullOrEmpty(serviceResponse.Response))
                {
                    ExpenseHistoryDetailResponse expenseHistory = ServiceResponseObject<ExpenseHistoryDetailResponse>.GetObjectFromJson(serviceResponse.Response);

                    ExpenseTicketFromExpenseDetailsResp exp1 = new ExpenseTicketFromExpenseDetailsResp();
                    // The detail response is converted asynchronously into the ticket type; exp is
                    // assigned only after Initialize completes, so it stays null if Initialize
                    // throws.
                    await exp1.Initialize(expenseHistory);
                    exp = exp1;
                }
            }
            catch (NullReferenceException)
            {                
                return exp;
            }
            catch (Exception)
            {
            }
            return exp;
        }


        //For getting list of submitted expenses
        public async Task<List<ExpenseHistory>> GetSubmittedExpenses()
        {
            // The caller gets this empty list when the request fails or when an exception is
            // thrown before the assignment below.
            List<ExpenseHistory> response = new List<ExpenseHistory>();
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                Dictionary<string, string> consumerList = new Dictionary<string, string>();
                consumerList.Add("consumer", "JalveTo");
                consumerList.Add("employeeID", Config.UserId);

                ServiceResponse serviceResponse = await _httpService.GetAsync(getSubmittedExpenseUrl, _timeOut, _cTokenSource.Token, stringBuilder, consumerList);
                if (serviceResponse != null && serviceResponse.IsSuccess)
                {
                    // Unwraps three nested levels of the response; a null at any of the first two
                    // levels throws before assignment, which leaves the empty list in place.
                    response =  ServiceResponseObject<ExpenseListResponse>.GetObjectFromJson(serviceResponse.Response).GetExpenseListResp.Expense.Expenses;
                }
            }
            catch (NullReferenceException)
            {
                return response;
            }
            catch (Exception)
            {
            }
            return response;
        }

        /// <summary>
        /// Posts the expense as a create request and returns the transport success flag;
        /// server-side validation errors are shown to the user in an alert.
        /// </summary>
        public async Task<bool> SaveExpenseAsync(ExpenseTicket expense)
        {
            bool result = false;
            // Cleared first so that an "Error" left by a previous call does not carry into this
            // one.
            App.ExpErrormsg = "";
            try
            {
                // A fresh token source for each save, so a Cancel issued earlier does not abort
                // this request.
                _cTokenSource = new System.Threading.CancellationTokenSource();

                CreateExpenseRequestFromExpense createExpenseRequest = new CreateExpenseRequestFromExpense(expense);

                StringBuilder stringBuilder = new StringBuilder();
                ServiceResponse res = await _httpService.PostAsync(createExpenseUrl, createExpenseRequest.GetRequestString(), this._timeOut, _cTokenSource.Token, stringBuilder);
                // The body is searched for the case-sensitive text "Error". When it is found, the
                // CreateExpense field of the parsed response is shown in the alert as the list of
                // errors, and App.ExpErrormsg is set.
                if (res != null && res.Response != null && res.Response.Contains("Error")){
                       CreateExpenseReponse createExpenseResponse = ServiceResponseObject<CreateExpenseReponse>.GetObjectFromJson(res.Response);
                    App.ExpErrormsg = "Error";
                    await Application.Current.MainPage.DisplayAlert("Expense Entry Errors", "Correct the following errors prior to submission: \n \n" + createExpenseResponse.response.CreateExpense, "OK");


                }
                // The result reflects only IsSuccess; the error-text check above does not change
                // it.
                if (res != null)
                    result = res.IsSuccess;
                else
                    result = false;
            }
            catch (LookupNotFoundException)
            {
                return result;
            }
            catch (NullReferenceException)
            {
                return result;
            }

            catch (Exception)
            {
               
            }

            return result;
        }

        /// <summary>
        /// Removes one line by posting a delete request built from the ticket and the line. It uses
        /// the same create endpoint as a save and returns the transport success flag.
        /// </summary>
        public async Task<bool> DeleteExpenseLineAsync(ExpenseTicket expense, ExpenseDetails expenseDetail)
        {
            bool result = false;
            try
            {
                _cTokenSource = new System.Threading.CancellationTokenSource();

                DeleteExpenseline deleteExpenseline = new DeleteExpenseline(expense,expenseDetail);

                StringBuilder stringBuilder = new StringBuilder();
                ServiceResponse res = await _httpService.PostAsync(createExpenseUrl, deleteExpenseline.GetRequestString(), this._timeOut, _cTokenSource.Token, stringBuilder);

                if (res != null)
                    result = res.IsSuccess;
                else
                    result = false;
            }
            catch (LookupNotFoundException)
            {
                return result;
            }
            catch (NullReferenceException)
            {
                return result;
            }

            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Removes a named attachment the same way, by posting a request to the create endpoint,
        /// and returns the transport success flag.
        /// </summary>
        public async Task<bool> DeleteAttachmentAsync(ExpenseTicket expense, string AttachmentName)
        {
            bool result = false;
            try
            {
                _cTokenSource = new System.Threading.CancellationTokenSource();

                DeleteAttachment deleteAttachment = new DeleteAttachment(expense, AttachmentName);

                StringBuilder stringBuilder = new StringBuilder();
                ServiceResponse res = await _httpService.PostAsync(createExpenseUrl, deleteAttachment.GetRequestString(), this._timeOut, _cTokenSource.Token, stringBuilder);

                if (res != null)
                    result = res.IsSuccess;
                else
                    result = false;
            }
            catch (LookupNotFoundException)
            {
                return result;
            }
            catch (NullReferenceException)
            {
                return result;
            }

            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Two-step submit. It returns true only when the create post passes the error check and
        /// the submit post succeeds without any error text.
        /// </summary>
        public async Task<bool> SubmitExpenseAsync(ExpenseTicket expense)
        {
            bool result = false;
            // Cleared here because the submit branch below relies on it staying empty to decide
            // whether to continue.
            App.ExpErrormsg = "";
            try
            {
                _cTokenSource = new System.Threading.CancellationTokenSource();

                CreateExpenseRequestFromExpense createExpenseRequest = new CreateExpenseRequestFromExpense(expense);

                StringBuilder stringBuilder = new StringBuilder();
                // Step one posts the expense as a create request, the same request that
                // SaveExpenseAsync sends.
                ServiceResponse res = await _httpService.PostAsync(createExpenseUrl, createExpenseRequest.GetRequestString(), this._timeOut, _cTokenSource.Token, stringBuilder);

                if (res != null && res.Response != null && res.Response.Contains("Error"))
                {
                    CreateExpenseReponse createExpenseResponse = ServiceResponseObject<CreateExpenseReponse>.GetObjectFromJson(res.Response);
                   
                    App.ExpErrormsg = "Error";
                    await Application.Current.MainPage.DisplayAlert("Expense Entry Errors", "Correct the following errors prior to submission: \n \n" + createExpenseResponse.response.CreateExpense, "OK");


                }
                // Proceeds only when step one succeeded, produced no "Error" text and returned a
                // body. res is dereferenced here without a null check, so a null response ends in
                // the NullReferenceException handler, which returns false.
                if (res.IsSuccess && string.IsNullOrEmpty(App.ExpErrormsg) && !string.IsNullOrEmpty(res.Response))
                {
                    // The CreateExpense field of the create response is the key sent as KEY1 with
                    // the submit operation.
                    CreateExpenseReponse createExpenseResponse = ServiceResponseObject<CreateExpenseReponse>.GetObjectFromJson(res.Response);
                    SubmitExpenseRequest submitExpenseRequest = new SubmitExpenseRequest
                    {
                        SubmitReq =
                    new SubmitReq
                    {
                        consumername = "JalveTo",
                        OPRID = Config.UserId,
                        KEY1 = createExpenseResponse.response.CreateExpense,
                        operation = "submit"
                    }
                    };

                    StringBuilder stringBuilder1 = new StringBuilder();
                    // Step two uses the same token source created at the start of this method.
                    ServiceResponse submitres = await _httpService.PostAsync(submitExpenseUrl, submitExpenseRequest.GetRequestString(), this._timeOut, _cTokenSource.Token, stringBuilder1);
                    // Here the check for "error" ignores case, while the save step checks "Error".
                    if (submitres != null && submitres.IsSuccess && submitres.Response.IndexOf("error", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        result = true;
                        // The key is recorded locally through IExpenseids and in App.Submitted_ID
                        // only after the submit succeeds.
                        var  expId = new Expenseids();
                        expId.ExpenseId = createExpenseResponse.response.CreateExpense;

                        DependencyService.Get<IExpenseids>().SaveExpenseids(expId, System.Threading.CancellationToken.None);

                        App.Submitted_ID = createExpenseResponse.response.CreateExpense;
                    }
                    else
                        result = false;
                }
            }
            catch (LookupNotFoundException)
            {
                return result;
            }
            catch (NullReferenceException)
            {
                return result;
            }

            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Returns User.CurrencyCode in every case. When the call fails, the value set earlier is
        /// kept, and the error is only written to the console.
        /// </summary>
        public async Task<string> GetBaseCurrency()
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                Dictionary<string, string> consumerList = new Dictionary<string, string>();
                consumerList.Add("consumer", "JalveTo");
                consumerList.Add("empId",Config.UserId);

                ServiceResponse serviceResponse = await _httpService.GetAsync(GetEmployeeBaseCurrencyUrl, _timeOut, _cTokenSource.Token, stringBuilder, consumerList);
                if (serviceResponse != null && serviceResponse.IsSuccess && serviceResponse.Response!=null)
                {
                    // Stores the base currency in the shared User.CurrencyCode, where the return
                    // statement below reads it.
                    User.CurrencyCode = ServiceResponseObject<EmployeeBaseResponseObject>.GetObjectFromJson(serviceResponse.Response).EmpBaseCurrencyresponse.EmployeeBaseCurrency.BaseCurrency;
                }
            }
            catch (NullReferenceException)
            {
                System.Console.WriteLine("Base currency null exception");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return User.CurrencyCode;
        }

    }
}
