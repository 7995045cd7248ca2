// Stand-in for Microsoft.PowerBI.Api.V2.PowerBIClient and its Dashboards and Reports operations
// (package Microsoft.PowerBI.Api, not served here): GETs the Power BI REST API's
// v1.0/myorg/dashboards/{id}/tiles and v1.0/myorg/reports with the caller's credentials, and reads
// the JSON answer; a status other than success throws HttpOperationException.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace Microsoft.PowerBI.Api.V2
{
    public class PowerBIClient : ServiceClient<PowerBIClient>
    {
        public PowerBIClient(ServiceClientCredentials credentials)
        {
            // A null credentials argument throws NullReferenceException on the next line in this
            // stub, where the library's constructor throws ArgumentNullException.
            Credentials = credentials;
            Credentials.InitializeServiceClient(this);
            Dashboards = new Dashboards(this);
            Reports = new Reports(this);
        }

        public Uri BaseUri { get; set; } = new Uri("https://api.powerbi.com");

        public ServiceClientCredentials Credentials { get; }

        public Dashboards Dashboards { get; }

        public Reports Reports { get; }

        internal async Task<HttpOperationResponse<T>> GetAsync<T>(string path)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(BaseUri, path));
            await Credentials.ProcessHttpRequestAsync(request, default);
            var response = await HttpClient.SendAsync(request);
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpOperationException($"Operation returned an invalid status code '{response.StatusCode}'")
                {
                    Request = new HttpRequestMessageWrapper(request, null),
                    Response = new HttpResponseMessageWrapper(response, content)
                };
            }
            return new HttpOperationResponse<T> { Request = request, Response = response, Body = JsonConvert.DeserializeObject<T>(content) };
        }
    }

    public class Dashboards
    {
        private readonly PowerBIClient _client;

        public Dashboards(PowerBIClient client) => _client = client;

        /// <summary>
        /// The library method also takes optional custom headers and a cancellation token; this
        /// stub takes the dashboard id only.
        /// </summary>
        public Task<HttpOperationResponse<ODataResponseListTile>> GetTilesWithHttpMessagesAsync(string dashboardId)
            => _client.GetAsync<ODataResponseListTile>("v1.0/myorg/dashboards/" + Uri.EscapeDataString(dashboardId) + "/tiles");
    }

    public class Reports
    {
        private readonly PowerBIClient _client;

        public Reports(PowerBIClient client) => _client = client;

        public Task<HttpOperationResponse<ODataResponseListReport>> GetReportsWithHttpMessagesAsync()
            => _client.GetAsync<ODataResponseListReport>("v1.0/myorg/reports");
    }
}
