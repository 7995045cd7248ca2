/*
 * Models the expense lookup reply that supplies pick-list data. BEPCLookupResponse inherits
 * GetObjectFromJson, which parses the whole JSON into it. Its GetExpenseLookupResp then holds four
 * groups: payment types, expense types, business purposes and currencies. Each group is wrapped in
 * its own object, so the JSON nests one key deeper than the list. Each entry is a code with a
 * description, both strings, and currencies also carry a country.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Models.Generics;
namespace JalveTo.Models.APIRequestResponse.Response
{
    public class BEPCLookupResponse : ServiceResponseObject<BEPCLookupResponse>
    {
        public GetExpenseLookupResp GetExpenseLookupResp { get; set; }
    }

    /// <summary>
    /// Any of the four groups stays null when its key is absent from the JSON, so check each one
    /// before reading its list.
    /// </summary>
    public class GetExpenseLookupResp
    {
        public PaymentTypeList PaymentType { get; set; }
        public ExpenseTypeList ExpenseType { get; set; }
        public BusinessPurposeList BusinessPurpose { get; set; }
        public CurrencyList Currency { get; set; }
    }

    public class BusinessPurpose
    {
        public string BusPurpCode { get; set; }
        public string BusPurpDescr { get; set; }
    }

    public class BusinessPurposeList
    {
        /// <summary>
        /// Read from the BusinessPurposes key through Helper.SingleOrArrayConverter; the other
        /// three wrappers follow the same pattern with their own key.
        /// </summary>
        [JsonProperty("BusinessPurposes")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<BusinessPurpose>))]
        public List<BusinessPurpose> BusinessPurposes { get; set; }
    }

    public class ExpenseType
    {
        public string ExpenseTypeCode { get; set; }
        public string ExpenseTypeDescr { get; set; }
    }

    public class ExpenseTypeList
    {
        [JsonProperty("ExpenseTypes")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<ExpenseType>))]
        public List<ExpenseType> ExpenseTypes { get; set; }
    }

    public class PaymentType
    {
        public string PaymentTypeCode { get; set; }
        public string PaymentDescr { get; set; }
    }

    public class PaymentTypeList
    {
        [JsonProperty("PaymentTypes")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<PaymentType>))]
        public List<PaymentType> PaymentTypes { get; set; }
    }

    public class Currency
    {
        public string CurrencyCountry { get; set; }
        public string CurrencyDescr { get; set; }
        public string CurrencyCd { get; set; }
    }

    public class CurrencyList
    {
        [JsonProperty("Currencies")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<Currency>))]
        public List<Currency> Currencies { get; set; }
    }
}
