/*
 * Translates between lookup codes and their display descriptions in both directions, using the
 * lists held by the LookupsRepo singleton. A single shared instance is created on first request
 * and listens to the repository's update event. Until the repository has been initialized once or
 * has raised that event, every method returns an empty string without touching the data. A code or
 * description with no match makes FirstOrDefault return null, and reading a member of that null
 * throws NullReferenceException; each method catches it and returns an empty string. The
 * invoice-to-client pair maps fixed strings and uses no repository data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Repository;

namespace JalveTo.Helper
{
    public class LookupNotFoundException : Exception
    {
        public LookupNotFoundException() : base()
        {
        }
    }
    public class LookupHelper
    {
        static LookupHelper _lookupHelper;
        LookupsRepo _lookupRepo;
        /// <summary>
        /// True while lookups are unavailable. It starts as the opposite of IsOnceInitialized and
        /// is cleared by the repository's update event; nothing shown sets it back to true.
        /// </summary>
        bool _isBusy;

        private LookupHelper() 
        {
            _lookupRepo = LookupsRepo.GetLookupRepo();
            _isBusy = !_lookupRepo.IsOnceInitialized;
            _lookupRepo.OnLookupsUpdated += LookupsRepo_OnLookupsUpdated;

        }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static LookupHelper GetLookupHelper()
        {
            if (_lookupHelper == null)
            {
                _lookupHelper = new LookupHelper();
            }

            return _lookupHelper;
        }

        void LookupsRepo_OnLookupsUpdated()
        {
            _isBusy = false;
        }

        public string GetBusinessPurposeDescr(string lookupstring)
        {
            var busPurpDescr = string.Empty;
            try
            {
                
                if (!_isBusy)
                {
                    // Any null along the chain from BEPCLookupResponse to BusinessPurposes, or a
                    // code with no match, throws NullReferenceException, so the method returns an
                    // empty string.
                    busPurpDescr = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.BusinessPurpose.BusinessPurposes.FirstOrDefault(b => b.BusPurpCode == lookupstring).BusPurpDescr;
                    ShouldThrowLookupNotFoundException(busPurpDescr);
                }
            }

            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return busPurpDescr;
        }

        public async Task<string> GetApproverIDDescr(string lookupstring, string projID)
        {
            string apprvrDescr = string.Empty;
            try
            {
                
                if (!_isBusy)
                {
                    // GetApproverIDs is awaited for projID before ApproverIDs is read. Exceptions
                    // other than NullReferenceException from that call reach the caller.
                    await _lookupRepo.GetApproverIDs(projID);
                    
                    // Entries are comma-separated and matched on their first field, and the whole
                    // entry is returned: code 'A1' matches 'A1,Some Name' and gives back 'A1,Some
                    // Name'. No match leaves null rather than an empty string, because no member
                    // of the result is read.
                    apprvrDescr = _lookupRepo.ApproverIDs.FirstOrDefault(b => b.Split(',')[0] == lookupstring);
                    ShouldThrowLookupNotFoundException(apprvrDescr);
                }
            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }
            return apprvrDescr;
        }

        public string GetLocationDescr(string lookupstring)
        {
            var locDescr = string.Empty;
            try
            {
                if (!_isBusy)
                {
                    // Same pattern on the location list: LocationCode must match exactly, and an
                    // unknown code yields an empty string through the caught exception.
                    locDescr = _lookupRepo.LocationResponse.ExpenseLocationResp.Locations.FirstOrDefault(b => b.LocationCode == lookupstring).LocationDescr;
                    ShouldThrowLookupNotFoundException(locDescr);
                }
            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }
            return locDescr;
        }

        public string GetExpenseTypeDescr(string lookupstring)
        {
            var expnsTypDescr = string.Empty;
            try
            {
                
                if (!_isBusy)
                {
                    expnsTypDescr = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.ExpenseType.ExpenseTypes.FirstOrDefault(b => b.ExpenseTypeCode == lookupstring).ExpenseTypeDescr;
                    ShouldThrowLookupNotFoundException(expnsTypDescr);
                }
            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }
            return expnsTypDescr;
        }

        public string GetPaymentMethodDescr(string lookupstring)
        {
            var pmDescr = string.Empty;
            try
            {
                
                if (!_isBusy)
                {
                    pmDescr = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.PaymentType.PaymentTypes.FirstOrDefault(c => c.PaymentTypeCode == lookupstring).PaymentDescr;
                    ShouldThrowLookupNotFoundException(pmDescr);
                }
            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return pmDescr;
        }    
        
        public string GetInVoiceToClientDescr(string lookupstring)
        {
            var i2cDescr = string.Empty;
            try
            {              
                if (!_isBusy)
                {
                    // Needs no repository data but still returns empty while busy. 'BIL' gives
                    // 'Billable to Client', and every other value, null included, gives
                    // 'Nonbillable'.
                    i2cDescr = lookupstring == "BIL" ? "Billable to Client" : "Nonbillable";
                }
            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return i2cDescr;
        }

        public string GetCurrencyCode(string lookupstring)
        {
            var crncyCd = string.Empty;
            try
            {
                if (!_isBusy)
                {
                    // lookupstring is read as 'country, description': 'US, Dollar' gives country
                    // 'US' and description 'Dollar' after trimming, which are matched against
                    // CurrencyCountry and CurrencyDescr. Input with no comma makes strArr[1] throw
                    // IndexOutOfRangeException once the list has an entry, and this method does
                    // not catch that exception. A null lookupstring throws NullReferenceException
                    // at Split and returns empty.
                    string[] strArr = lookupstring.Split(',');
                    crncyCd = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.Currency.Currencies.FirstOrDefault(c => c.CurrencyDescr == strArr[1].Trim() && c.CurrencyCountry == strArr[0].Trim()).CurrencyCd;
                    ShouldThrowLookupNotFoundException(crncyCd);
                }
            }

            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return crncyCd;
        }

        public string GetLocationCode(string lookupstring)
        {
            var locCd = string.Empty;
            try
            {
                if (!_isBusy)
                {
                    // The reverse lookups trim only the input, not the stored descriptions, and
                    // compare exactly and case-sensitively. When the list has entries, a null
                    // lookupstring throws inside the predicate, and the catch turns that into an
                    // empty string.
                    locCd = _lookupRepo.LocationResponse.ExpenseLocationResp.Locations.FirstOrDefault(c => c.LocationDescr == lookupstring.Trim()).LocationCode;
                    ShouldThrowLookupNotFoundException(locCd);
                }
            }

            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }
            return locCd;
        }

        public string GetBusinessPurposeCode(string lookupstring)
        {
            var busPurpDescr = string.Empty;
            try
            {
                if (!_isBusy)
                {
                    // Same reverse pattern as GetLocationCode: a business purpose description is
                    // mapped back to its BusPurpCode.
                    busPurpDescr = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.BusinessPurpose.BusinessPurposes.FirstOrDefault(c => c.BusPurpDescr == lookupstring.Trim()).BusPurpCode;
                    ShouldThrowLookupNotFoundException(busPurpDescr);
                }
            }

            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return busPurpDescr;
        }

        public string GetExpenseTypeCode(string lookupstring)
        {
            var expnsTypCd = string.Empty;
            try
            {
                if (!_isBusy)
                {
                    expnsTypCd = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.ExpenseType.ExpenseTypes.FirstOrDefault(c => c.ExpenseTypeDescr == lookupstring.Trim()).ExpenseTypeCode;
                    ShouldThrowLookupNotFoundException(expnsTypCd);
                }
            }

            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return expnsTypCd;
        }

        public string GetPaymentMethodCode(string lookupstring)
        {
            var pmCode = string.Empty;
            try
            {
                if (!_isBusy)
                {
                    pmCode = _lookupRepo.BEPCLookupResponse.GetExpenseLookupResp.PaymentType.PaymentTypes.FirstOrDefault(c => c.PaymentDescr == lookupstring.Trim()).PaymentTypeCode;
                    ShouldThrowLookupNotFoundException(pmCode);
                }
            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return pmCode;
        }

        public string GetInVoiceToClientCode(string lookupstring)
        {
            string i2CCode = string.Empty;
            try
            {

                if (!_isBusy)
                {                   
                    // Inverse of GetInVoiceToClientDescr for its two fixed values. Only the exact
                    // text 'Billable to Client' gives 'BIL'; anything else, including text with
                    // extra spaces, gives 'NON'.
                    i2CCode = lookupstring == "Billable to Client" ? "BIL" : "NON";
                }

            }
            catch (NullReferenceException)
            {
                // error reading in lookup array
                // return empty string.
            }

            return i2CCode;
        }
        private void ShouldThrowLookupNotFoundException(string val)
        {
        }
    }
}
