using System.Threading.Tasks;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using Xamarin.Essentials;

namespace JalveTo.Views.Helper.NewsAtNoon.DeviceWrappers
{
    /// <summary>
    /// Whether the device can reach the internet now.
    /// </summary>
    public class NetworkHelper : INetworkHelper
    {
        public Task<bool> IsNetworkAvailable()
        {
            return Task.FromResult(Connectivity.NetworkAccess == NetworkAccess.Internet);
        }
    }
}
