using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// What the News@Noon lists that pull to refresh share: the refreshing state the list binds, its
    /// command, and the token that cancels the page's calls once it is left.
    /// </summary>
    public abstract class RefreshingViewModel : BaseViewModel, IDisposable
    {
        protected readonly CancellationTokenSource TokenSource = new CancellationTokenSource();

        protected RefreshingViewModel()
        {
            RefreshCommand = new Command(async parameter => await Refresh());
        }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Fetches and shows what the list holds.
        /// </summary>
        protected abstract Task Reload(CancellationToken cancellationToken);

        protected async Task Refresh()
        {
            try
            {
                IsRefreshing = true;
                await Reload(TokenSource.Token);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        public void Dispose()
        {
            TokenSource.Cancel();
        }
    }
}
