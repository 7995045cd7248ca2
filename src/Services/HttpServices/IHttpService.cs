/*
 * The HTTP client contract offers two styles of call. Generic calls deserialize to T, write
 * messages into a StringBuilder and take shouldrun and shouldauth flags. ServiceResponse calls
 * take an explicit timeout and a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;

namespace JalveTo.Services.HttpServices
{
    public interface IHttpService
    {
        /// <summary>
        /// Every flag is optional, so callers pass only the ones they change; GET also has switches
        /// for alerts and timezone handling.
        /// </summary>
        Task<T> GetAsync<T>(string query, string url, StringBuilder message, bool shouldrun = true, bool shouldauth = true, bool noAlertEvenIfOff = false, bool neglectTimezone = false);
        Task<T> PostAsync<T>(HttpMethod method, StringContent content, string url, StringBuilder message, bool shouldrun = true, bool shouldauth = true);
        /// <summary>
        /// This call returns the raw HttpResponseMessage rather than a deserialized T.
        /// </summary>
        Task<HttpResponseMessage> PostAsyncAsString<T>(HttpMethod method, StringContent content, string url, StringBuilder message, bool shouldrun = true, bool shouldauth = true);
        Task<ServiceResponse> GetAsync(string serviceApi, TimeSpan apiTimeOut, CancellationToken cancellationToken, StringBuilder sb, Dictionary<string, string> parameters = null);
        Task<ServiceResponse> PostAsync(string serviceMethod, string inputData, TimeSpan apiTimeOut, CancellationToken cancellationToken, StringBuilder sb);
    }
}
