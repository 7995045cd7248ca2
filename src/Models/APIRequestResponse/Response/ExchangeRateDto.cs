/*
 * Models the exchange-rate reply as a chain of wrappers, response, then ExchangeRate, then
 * ExchangeRates, that ends in a single ExchangeRate record rather than a list.
 */
using Newtonsoft.Json;
using JalveTo.Models.Generics;

namespace JalveTo.Models.APIRequestResponse.Response
{
    /// <summary>
    /// The rate comes as a double multiply factor and an integer divide factor, and both dates stay
    /// raw strings.
    /// </summary>
    public class ExchangeRate
    {
        public string FromCur { get; set; }
        public int DivFact { get; set; }
        public string ToCur { get; set; }
        public string LastUpdttm { get; set; }
        public double MultFact { get; set; }
        public string EffDt { get; set; }
    }

    public class ExchangeRateList
    {
        public ExchangeRate ExchangeRates { get; set; }
    }

    public class ExchResponse
    {
        public ExchangeRateList ExchangeRate { get; set; }
    }

    public class ExchangeRateResponse: ServiceResponseObject<ExchangeRateResponse>
    {
        public ExchResponse response { get; set; }
    }
}
