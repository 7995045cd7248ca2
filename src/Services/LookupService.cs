/*
 * Fetches lookup data of any type. LookupAPIProvider maps the lookup type to an endpoint URL, the
 * shared HTTP service sends a GET with the caller's query parameters, and a successful body is
 * deserialized into T. On a failed call or a null reference, the caller receives default(T).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.Generics;
using JalveTo.Services.ServiceUtilities;
using JalveTo.Views;

namespace JalveTo.Services
{
    public class LookupService:Service,ILookupService
    {
        private LookupAPIProvider _lookupAPIProvider;
        public LookupService()
        {         
            _lookupAPIProvider = new LookupAPIProvider();
        }
        public async Task<T> GetLookup<T>(LookupType type, Dictionary<string, string> parameters)
        {
            T response = default(T);
            try
            {
                var url = _lookupAPIProvider.GetLookupAPI(type);
                StringBuilder sb = new StringBuilder();
                ServiceResponse serviceResponse = await _httpService.GetAsync(url, _timeOut, _cTokenSource.Token, sb, parameters);
                // Only NullReferenceException is caught in this method; any other exception
                // propagates to the caller.
                if (serviceResponse.IsSuccess)
                {
                    response = ServiceResponseObject<T>.GetObjectFromJson(serviceResponse.Response);
                }
            }
            catch (NullReferenceException)
            {
                response = default(T);
            }
            return response;
        }
    }
}
