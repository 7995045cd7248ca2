/*
 * Fetches the multiplication factor that converts a given currency for the current user on a
 * travel date. The date falls back to today when it is empty or holds the default DateTime value
 * in either of two formats. A missing currency skips the request entirely. Any failure to call,
 * parse or navigate the response leaves the result at 0.0, so callers get the same value for "no
 * rate" and for an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.APIRequestResponse.Response;
using JalveTo.Models.Generics;

namespace JalveTo.Services
{
    public class ExchangeRateService : Service, IExchangeRateService
    {
        /// <summary>
        /// Static, so the configured URL is read once when the type is first used, not per
        /// instance.
        /// </summary>
        public static string API = Config.ExpenseExchangeRateUrl;
        public async Task<double> GetExchangeRate(string currency,string effectDate)
        {
            double exchangeRate = 0.0;
            try
            {
                // An unset DateTime serialized as its minimum value arrives as one of these two
                // strings and is replaced by today's date in yyyy-MM-dd form.
                if (string.IsNullOrEmpty(effectDate) || effectDate == "0001-01-01" || effectDate== "01-01-0001")
                {
                    var currentDate = DateTime.Now;
                    effectDate = currentDate.ToString("yyyy-MM-dd");
                }

                if (!string.IsNullOrEmpty(currency))
                {
                    Dictionary<string, string> consumerList = new Dictionary<string, string>();
                    consumerList.Add("consumer", "JalveTo");
                    consumerList.Add("fromCur", currency);
                    consumerList.Add("emplID", Config.UserId);
                    consumerList.Add("TravelDt", effectDate);
                    StringBuilder stringBuilder = new StringBuilder();
                    ServiceResponse serviceResponse = await _httpService.GetAsync(API, _timeOut, _cTokenSource.Token, stringBuilder, consumerList);
                    // An empty body is treated like a failed call, because there would be nothing
                    // to parse.
                    if (serviceResponse.IsSuccess && !string.IsNullOrEmpty(serviceResponse.Response))
                    {
                        try
                        {
                            ExchangeRateResponse exchangeRateResponse = ServiceResponseObject<ExchangeRateResponse>.GetObjectFromJson(serviceResponse.Response);
                            // A null at any level of this chain throws, and the empty catch below
                            // leaves the rate at 0.0.
                            exchangeRate = exchangeRateResponse.response.ExchangeRate.ExchangeRates.MultFact;
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                
            }
            catch (NullReferenceException)
            {
                return exchangeRate;
            }
            return exchangeRate;
        }
    }
}
