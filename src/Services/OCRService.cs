/*
 * Sends a file's content to the OCR endpoint and turns the recognised result into an
 * ExpenseDetails line. The request asks for currency, ISO currency, category and ISO billing date.
 * The method returns null when the call fails, the body is empty, or a null reference is hit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.Generics;

namespace JalveTo.Services
{
    public class OCRService : Service, IOCRService, IWebService
    {
        private string API = Config.OCRUrl;
        public async Task<ExpenseDetails> RequestScan(string fileContent)
        {
            ExpenseDetails expense = null;
            try
            {
                // These field names are sent as the request's additionalFields list.
                List<object> additionalFields = new List<object>() { "currency", "currencyiso", "category", "billingdateiso" };

                OCRRequest oCRRequest = new OCRRequest
                {
                    additionalFields = additionalFields,
                    fileContent = fileContent
                };

                StringBuilder stringBuilder = new StringBuilder();
                ServiceResponse serviceResponse = await _httpService.PostAsync(API, oCRRequest.GetRequestString(), _timeOut,_cTokenSource.Token,stringBuilder);
                if (serviceResponse.IsSuccess && !string.IsNullOrEmpty(serviceResponse.Response))
                {
                    // ExpenseDetailsFromOCR builds the expense line from the parsed OCR response.
                    return new ExpenseDetailsFromOCR(ServiceResponseObject<OCRResponse>.GetObjectFromJson(serviceResponse.Response));
                }
            }
            catch (NullReferenceException)
            {
                return expense;
            }
            return expense;
        }
    }
}
