using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using Newtonsoft.Json;

namespace JalveTo.Services
{
    /// <summary>
    /// Sends a visiting card image (Base64) to the card reading service and returns what it
    /// recognised; on a failed call ErrorMessage says why.
    /// </summary>
    public class VisitingCardService : Service, IVisitingCardService
    {
        private string API = Config.GetVisitingCardUrl;

        public async Task<VisitingCardContacts> RequestScanForVisitingCard(string fileContent)
        {
            try
            {
                string request = JsonConvert.SerializeObject(new VisitingCardModel { data = fileContent });
                ServiceResponse serviceResponse = await _httpService.PostAsync(API, request, _timeOut, _cTokenSource.Token, new StringBuilder());
                if (serviceResponse.IsSuccess && !string.IsNullOrEmpty(serviceResponse.Response))
                {
                    return VisitingCardContacts.GetObjectFromJson(serviceResponse.Response) ?? new VisitingCardContacts();
                }
                return new VisitingCardContacts { ErrorMessage = "Back-end service not available" };
            }
            catch (Exception)
            {
                return new VisitingCardContacts { ErrorMessage = "Network issue." };
            }
        }
    }
}
