/*
 * Base class for the HTTP-backed services. Each instance gets its own HTTP service, a 60-second
 * timeout, and a cancellation token source; Cancel triggers that token for requests that use it.
 */
using System;
using System.Threading;
using JalveTo.Models;
using JalveTo.Services.HttpServices;

namespace JalveTo.Services
{
    public class Service
    {
        protected IHttpService _httpService;        
        protected CancellationTokenSource _cTokenSource;
        public TimeSpan _timeOut { get; set; }
        public Service(){           
            _httpService = ServiceProvider.GetHttpService();
            _timeOut = TimeSpan.FromSeconds(60);
            _cTokenSource = new CancellationTokenSource();
        }

        public void Cancel()
        {
            _cTokenSource.Cancel();
        }
    }

    public class ServiceProvider
    {
        public static IHttpService GetHttpService()
        {
            // Creates a new HttpService on every call, so the services do not share one instance.
            return new HttpService();
        }
    }
}
