/*
 * Drives a home screen of module tiles, a top-news carousel and two background images. The
 * constructor takes module JSON from ITicketCountService, or moves an older copy out of secure
 * storage. When cached modules and news both exist it shows them, else it calls
 * InitialiseViewModel to fetch them. FillCollections and FillCollectionsCache cut the module list
 * into rows of two on phones or three elsewhere, stored in App.moduleCollection and copied into
 * Collection. App.BackUptopnews and App.IsFirstTime let later InitialiseViewModel calls restore
 * that state without fetching news or modules. SetImages shows local images and SyncBackground
 * then replaces them.
 */
using Newtonsoft.Json;
using Plugin.SecureStorage;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Every bindable property below raises OnPropertyChanged only when the new value differs from
    /// the stored one, so assigning the same value, or the same collection instance, sends no
    /// notification. OperationInProgress comes from BaseViewModel and is used here as the
    /// blank-screen flag while loading.
    /// </summary>
    public class AppListViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved once in the constructor before SubscribeCacheEvents runs, because that method
        /// reads this field. Its OnCacheUpdated event rebuilds the module rows through
        /// FillCollectionsCache. Elsewhere the class resolves ITicketCountService again from
        /// DependencyService instead of reading this field.
        /// </summary>
        ITicketCountService _pendingTicketsCache;
        /// <summary>
        /// Screen identifiers passed to GetImageTask.GetImageLocal, GetImageTask.CheckInconsistency
        /// and GetBackgroundImage; in GetBackgroundImage they are also the secure-storage keys read
        /// before asking GetImageTask.GetImage for a file.
        /// </summary>
        public const string ScreenID_for_carousel = "2";
        public const string ScreenID_for_bg = "3";
        /// <summary>
        /// Only GetTopNews assigns this, copying the text the HTTP service wrote into its
        /// StringBuilder when the banner call gave no usable result.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        string _errormessage;

        /// <summary>
        /// SetImages fills this from a local file only while it is still null, and SyncBackground
        /// then overwrites it whenever GetBackgroundImage yields a non-empty path.
        /// </summary>
        private ImageSource _background;
        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }

       

        /// <summary>
        /// Filled the same way as Background, using ScreenID_for_carousel instead of
        /// ScreenID_for_bg.
        /// </summary>
        private ImageSource _backgroundcarousel;
        public ImageSource BackgroundCarousel
        {
            get => _backgroundcarousel;
            set
            {
                if (_backgroundcarousel != value)
                {
                    _backgroundcarousel = value;
                    OnPropertyChanged(nameof(BackgroundCarousel));
                }
            }
        }

        /// <summary>
        /// Each ModuleCollection is one row of tiles: Left and Right on phones, Left, Middle and
        /// Right on other idioms. The builders assign a new copy of App.moduleCollection, while the
        /// restore branch of InitialiseViewModel assigns App.moduleCollection itself.
        /// </summary>
        ObservableCollection<ModuleCollection> _collection;
        public ObservableCollection<ModuleCollection> Collection
        {
            get => _collection;
            set
            {
                if (_collection != value)
                {
                    _collection = value;
                    OnPropertyChanged(nameof(Collection));
                }
            }
        }

        /// <summary>
        /// Holds a single fixed row built in the constructor from CommonSettings images; nothing
        /// else in this class changes its contents.
        /// </summary>
        private ObservableCollection<ModuleCollection> _comingsoonCollection;

        public ObservableCollection<ModuleCollection> ComingsoonCollection
        {
            get => _comingsoonCollection;
            set
            {
                if (_comingsoonCollection != value)
                {
                    _comingsoonCollection = value;
                    OnPropertyChanged(nameof(ComingsoonCollection));
                }
            }
        }

        /// <summary>
        /// Set together with isVisible. On the device path and in FillCollectionsCache it is true
        /// when the stored module JSON has at least one module; on the server path of
        /// FillCollections it is false when the server returned modules and true when it returned
        /// none.
        /// </summary>
        private bool _isComingSoonVisible;
        public bool IsComingSoonVisible
        {
            get => _isComingSoonVisible;
            set
            {
                if (_isComingSoonVisible != value)
                {
                    _isComingSoonVisible = value;
                    OnPropertyChanged(nameof(IsComingSoonVisible));
                }
            }
        }

       


        /// <summary>
        /// The carousel items. InitialiseViewModel sets it to null briefly before assigning a new
        /// list, and App.BackUptopnews keeps the latest list for later restores.
        /// </summary>
        ObservableCollection<results> _topnews;
        public ObservableCollection<results> TopNews
        {
            get => _topnews;
            set
            {
                if (_topnews != value)
                {
                    _topnews = value;
                    OnPropertyChanged(nameof(TopNews));

                   
                }
            }
        }

     
        /// <summary>
        /// Every assignment in FillCollections and FillCollectionsCache gives this the same value
        /// as IsComingSoonVisible.
        /// </summary>
        bool _isVisible;
        public bool isVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged(nameof(isVisible));
                }
            }
        }

        /// <summary>
        /// This and the two string properties after it are set once in the constructor from the
        /// matching CommonSettings image values.
        /// </summary>
        string _techbar;
        public string techbar
        {
            get => _techbar;
            set
            {
                if (_techbar != value)
                {
                    _techbar = value;
                    OnPropertyChanged(nameof(techbar));
                }
            }
        }

        string _cyrador;
        public string cyrador
        {
            get => _cyrador;
            set
            {
                if (_cyrador != value)
                {
                    _cyrador = value;
                    OnPropertyChanged(nameof(cyrador));
                }
            }
        }

        string _support;
        public string support
        {
            get => _support;
            set
            {
                if (_support != value)
                {
                    _support = value;
                    OnPropertyChanged(nameof(support));
                }
            }
        }

        /// <summary>
        /// Starts true in the constructor and is set false once a news list with at least one item
        /// is shown; nothing in this class sets it back to true.
        /// </summary>
        private bool _isCarouselVisible;
        public bool IsCarouselVisible
        {
            get => _isCarouselVisible;
            set
            {
                if (_isCarouselVisible != value)
                {
                    _isCarouselVisible = value;
                    OnPropertyChanged(nameof(IsCarouselVisible));
                }
            }
        }

        private bool _isTapEnabled;
        public bool IsTapEnabled
        {
            get => _isTapEnabled;
            set
            {
                if (_isTapEnabled != value)
                {
                    _isTapEnabled = value;
                    OnPropertyChanged(nameof(IsTapEnabled));
                }
            }
        }


        /// <summary>
        /// ShowIndicators is true only for exactly three news items and ShowIndicators2 only for
        /// exactly two. With one item, or four or more, neither is assigned and both keep their
        /// earlier values; with zero items both are cleared.
        /// </summary>
        private bool _showIndicators2;
        public bool ShowIndicators2
        {
            get => _showIndicators2;
            set
            {
                if (_showIndicators2 != value)
                {
                    _showIndicators2 = value;
                    OnPropertyChanged(nameof(ShowIndicators2));
                }

            }
        }

        private bool _showIndicators;
        public bool ShowIndicators
        {
            get => _showIndicators;
            set
            {
                if (_showIndicators != value)
                {
                    _showIndicators = value;
                    OnPropertyChanged(nameof(ShowIndicators));
                }

            }
        }

        /// <summary>
        /// True only when the news list shown is empty, for example after GetTopNews fails and
        /// returns an empty collection.
        /// </summary>
        private bool _showDummyImage;
        public bool ShowDummyImage
        {
            get => _showDummyImage;
            set
            {
                if (_showDummyImage != value)
                {
                    _showDummyImage = value;
                    OnPropertyChanged(nameof(ShowDummyImage));
                }

            }
        }

        /// <summary>
        /// Mirrors TopNews.Count each time a news list is applied.
        /// </summary>
        private int _topnewsCount;
        public int TopnewsCount
        {
            get => _topnewsCount;
            set
            {
                if (_topnewsCount != value)
                {
                    _topnewsCount = value;
                    OnPropertyChanged(nameof(TopnewsCount));
                }

            }
        }

        /// <summary>
        /// IsTab and IsPhone are only set false in the constructor.
        /// </summary>
        private bool _isTab;
        public bool IsTab
        {
            get => _isTab;
            set
            {
                if (_isTab != value)
                {
                    _isTab = value;
                    OnPropertyChanged(nameof(IsTab));
                }

            }
        }

        private string _moduleWidth;
        public string ModuleWidth
        {
            get => _moduleWidth;
            set
            {
                if (_moduleWidth != value)
                {
                    _moduleWidth = value;
                    OnPropertyChanged(nameof(ModuleWidth));
                }

            }
        }

        private bool _isPhone;
        public bool IsPhone
        {
            get => _isPhone;
            set
            {
                if (_isPhone != value)
                {
                    _isPhone = value;
                    OnPropertyChanged(nameof(IsPhone));
                }

            }
        }

        /// <summary>
        /// Wraps RefreshList. The Command constructor used here takes a void-returning delegate,
        /// which is why RefreshList is async void rather than returning a Task.
        /// </summary>
        Command _refreshCommand;
        public Command RefreshCommand => _refreshCommand;

        /// <summary>
        /// RefreshList sets this back to false after both news and modules have been reloaded.
        /// </summary>
        bool _refreshvalue;
        public bool RefreshValue
        {
            get { return _refreshvalue; }
            set
            {
                if (_refreshvalue != value)
                {
                    _refreshvalue = value;
                    OnPropertyChanged(nameof(RefreshValue));
                }
            }
        }

        private string _versionDescription;
        public string VersionDescription
        {
            get { return _versionDescription; }
            set
            {
                if (_versionDescription != value)
                {
                    _versionDescription = value;
                    OnPropertyChanged(nameof(VersionDescription));
                }
            }
        }
        private string _versionNumber;
        public string VersionNumber
        {
            get { return _versionNumber; }
            set
            {
                if (_versionNumber != value)
                {
                    _versionNumber = value;
                    OnPropertyChanged(nameof(VersionNumber));
                }
            }
        }

        /// <summary>
        /// Reloads news without raising the blank screen ("refreshFalse"), then reloads modules
        /// from the server with fromRefresh true, so App.IsNetOn is left unchanged.
        /// </summary>
        private async void RefreshList()
        {
            TopNews = await GetTopNews("refreshFalse");
            // GetTopNews returns an empty list rather than null on failure, so an empty result
            // here is replaced by the last list saved under "apptopnewsmodule", keeping the
            // carousel filled when the banner call fails.
            if (TopNews != null && TopNews.Count < 1 && CrossSecureStorage.Current.HasKey("apptopnewsmodule"))
            {
                var topnews = CrossSecureStorage.Current.GetValue("apptopnewsmodule");
                if (!string.IsNullOrEmpty(topnews))
                {
                    TopNews = JsonConvert
                                  .DeserializeObject<ObservableCollection<results>>(topnews); //service result list object
                }
            }
            // Items with Id -2 keep their Base_Image; every other item gets
            // Config.GetKuberaBlobUrls followed by its Id and ".jpg", so Id 15 ends in "15.jpg".
            if (TopNews.Any())
            {
                for (int i = 0; i < TopNews.Count; i++)
                {
                    if (TopNews[i].Id != -2)
                    {
                        TopNews[i].Base_Image = Config.GetKuberaBlobUrls + TopNews[i].Id + ".jpg";
                    }
                }
                // Saving the rewritten list lets the constructor's device path show the same
                // images on the next start without a network call.
                var topnewsserialized = JsonConvert.SerializeObject(TopNews);
                CrossSecureStorage.Current.SetValue("apptopnewsmodule", topnewsserialized);
            }
            TopnewsCount = TopNews.Count;
            // CacheSettings.FromServer makes FillCollections fetch the module list again instead
            // of parsing stored JSON.
            await FillCollections(true, CacheSettings.FromServer);
            RefreshValue = false;
        }

        /// <summary>
        /// Sets up the command, images, cache subscription and coming-soon row synchronously, then
        /// leaves all loading to a background task so construction returns at once.
        /// </summary>
        public AppListViewModel()
        {
            _refreshCommand = new Command(RefreshList);

            cyrador = CommonSettings.cyradorImage;
            support = CommonSettings.supportImage;
            techbar = CommonSettings.techbarImage;
            _pendingTicketsCache = DependencyService.Get<ITicketCountService>();
            SubscribeCacheEvents();
            // The local variable shares its name with the property, so "this." is needed to assign
            // the property. Phones fill Left and Right, other idioms Left and Middle, matching the
            // two- and three-column rows built by FillCollections.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                var ComingsoonCollection = new ObservableCollection<ModuleCollection>();
                ComingsoonCollection.Add(new ModuleCollection()
                {
                    Left = new MstApplication() { applicationName = "CyraDor", groupIcon = CommonSettings.cyradorImage },
                    Right = new MstApplication() { applicationName = "Techbar", groupIcon = CommonSettings.techbarImage }
                });
                this.ComingsoonCollection = ComingsoonCollection;
            }
            else
            {
                var ComingsoonCollection = new ObservableCollection<ModuleCollection>();
                ComingsoonCollection.Add(new ModuleCollection() { Left = new MstApplication() { applicationName = "CyraDor", groupIcon = CommonSettings.cyradorImage }, Middle = new MstApplication() { applicationName = "Techbar", groupIcon = CommonSettings.techbarImage } });
                this.ComingsoonCollection = ComingsoonCollection;
            }

            // Initial visual state before any news is known: no dummy image, carousel visible,
            // indicators hidden, coming-soon section hidden.
            IsTab = false;
            IsPhone = false;
            ShowDummyImage = false;
            IsCarouselVisible = true;
            IsTapEnabled = true;
            isVisible = false;
            ShowIndicators = false;
            ShowIndicators2 = false;
            Task.Run(async () =>
            {
                // The module JSON held by ITicketCountService; when it is empty this decides
                // whether the device path can be used at all.
                var modules = DependencyService.Get<ITicketCountService>().GetModules();
                try
                {
                    // Moves a module string from the secure-storage key "appmodulesinfo" into
                    // ITicketCountService through SaveModules and deletes the key, so this
                    // migration runs at most once. Any exception here is swallowed and startup
                    // continues with whatever modules holds.
                    if (string.IsNullOrEmpty(modules) && CrossSecureStorage.Current.HasKey("appmodulesinfo"))
                    {
                        var module = CrossSecureStorage.Current.GetValue("appmodulesinfo");
                        if (!string.IsNullOrEmpty(module))
                        {
                            modules = module;
                            CrossSecureStorage.Current.DeleteKey("appmodulesinfo");
                            DependencyService.Get<ITicketCountService>().SaveModules(modules, System.Threading.CancellationToken.None);
                        }
                    }
                }
                catch (Exception ex)
                {

                }

                // The device path needs both saved news and module JSON. If either is missing,
                // InitialiseViewModel does the full load, including raising the blank screen.
                if (CrossSecureStorage.Current.HasKey("apptopnewsmodule") && !string.IsNullOrEmpty(modules))
                {
                    OperationInProgress = true;
                    // Passing the module JSON with FromDevice makes FillCollections build the rows
                    // from it and refresh the counts, instead of waiting for the module service.
                    await FillCollections(false, CacheSettings.FromDevice, modules);
                    try
                    {
                        var topnews = CrossSecureStorage.Current.GetValue("apptopnewsmodule");
                        if (!string.IsNullOrEmpty(topnews))
                        {
                            // The saved list already carries the rewritten image URLs from when it
                            // was stored, so no URL rewrite is repeated here.
                            TopNews = JsonConvert
                                          .DeserializeObject<ObservableCollection<results>>(topnews); //service result list object
                            if (TopNews.Any())
                            {
                                TopnewsCount = TopNews.Count;
                                if (TopNews.Count >= 1)
                                {
                                    ShowDummyImage = false;
                                    IsCarouselVisible = false;
                                    if (TopNews.Count == 3)
                                    {
                                        ShowIndicators = true;
                                        ShowIndicators2 = false;
                                    }
                                    else if (TopNews.Count == 2)
                                    {
                                        ShowIndicators2 = true;
                                        ShowIndicators = false;
                                    }

                                }
                                else
                                {
                                    ShowDummyImage = true;
                                    ShowIndicators = false;
                                    ShowIndicators2 = false;
                                }
                                // Keeping the list in App.BackUptopnews lets later
                                // InitialiseViewModel calls, once App.IsFirstTime is false, show
                                // it again.
                                App.BackUptopnews = TopNews;
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    // SetImages clears OperationInProgress in its finally block, which ends the
                    // blank state raised above.
                    await SetImages();
                }
                else
                {
                    await InitialiseViewModel();
                }


            });
        }

        /// <summary>
        /// Removing the handler before adding it leaves exactly one subscription however many times
        /// this runs, since removing a handler that is not attached does nothing in .NET events.
        /// </summary>
        public void SubscribeCacheEvents()
        {
            _pendingTicketsCache.OnCacheUpdated -= _pendingTicketsCache_OnCacheUpdated;
            _pendingTicketsCache.OnCacheUpdated += _pendingTicketsCache_OnCacheUpdated;
        }

        /// <summary>
        /// After this, cache updates from ITicketCountService no longer rebuild Collection.
        /// </summary>
        public void UnSubscribeCacheEvents()
        {
            _pendingTicketsCache.OnCacheUpdated -= _pendingTicketsCache_OnCacheUpdated;
        }

        /// <summary>
        /// The task from FillCollectionsCache is not awaited; that method catches its own
        /// exceptions.
        /// </summary>
        void _pendingTicketsCache_OnCacheUpdated()
        {
            FillCollectionsCache();
        }

        

        

        /// <summary>
        /// Has three paths: a first run with App.IsTopNewsRF fetches news and modules from the
        /// server; a first run without it only loads images and clears App.IsFirstTime; any later
        /// call restores Collection and TopNews from App state. All exceptions are swallowed and
        /// OperationInProgress ends false.
        /// </summary>
        public async Task InitialiseViewModel()
        {
            try
            {
                var modules = DependencyService.Get<ITicketCountService>().GetModules();

                // This choice of blank screen lasts only until SetImages finishes, because
                // SetImages sets OperationInProgress to false in its finally block.
                if (CrossSecureStorage.Current.HasKey("apptopnewsmodule") && !string.IsNullOrEmpty(modules))
                {
                    OperationInProgress = false;
                }
                else
                {
                    OperationInProgress = true;//Blank screen should display
                }
            await SetImages();
            if (App.IsFirstTime)
            {
                if (App.IsTopNewsRF)
                {
                        // Clearing TopNews and App.BackUptopnews ensures only freshly fetched
                        // items are shown and kept after this refresh.
                        TopNews = null;
                        App.BackUptopnews = null;
                        OperationInProgress = true;// Appearing Blank Screen
                        // OperationInProgress is true at this point, so the request starts with
                        // "refreshTrue". The task is started here, before Parallel.Invoke, and its
                        // second action only awaits it.
                        Task<ObservableCollection<results>> GetTopTaskData = null;
                        if (OperationInProgress)
                        {
                            GetTopTaskData = GetTopNews("refreshTrue");
                        }
                        else
                        {
                            GetTopTaskData = GetTopNews("refreshFalse");
                        }

                        // Each flag is set by one of the two actions below: modules are loaded on
                        // the main thread through BeginInvokeOnMainThread and report completion
                        // through the TaskCompletionSource, while news completes when
                        // GetTopTaskData finishes. The loop after them waits until both flags are
                        // true.
                        bool collectionFilled = false, newsFetched = false;

                        Parallel.Invoke(async () =>
                        {
                            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    await FillCollections(false, CacheSettings.FromServer);
                                }
                                catch (Exception ex)
                                {

                                }

                                collectionFilled = true;
                                tcs.SetResult(true);
                            });

                            await tcs.Task;
                        }, async () =>
                        {
                            var currentDetails = await GetTopTaskData;
                            TopNews = currentDetails;
                            newsFetched = true;
                        });

                        while (!collectionFilled || !newsFetched)
                        {
                        }

                        // Same URL rewrite and save as in RefreshList, so the device path of the
                        // constructor can use this list on the next start.
                        if (TopNews.Any())
                        {
                            for (int i = 0; i < TopNews.Count; i++)
                            {
                                if (TopNews[i].Id != -2)
                                {
                                    TopNews[i].Base_Image = Config.GetKuberaBlobUrls + TopNews[i].Id + ".jpg";
                                }
                            }
                            var topnews = JsonConvert.SerializeObject(TopNews);
                            CrossSecureStorage.Current.SetValue("apptopnewsmodule", topnews);
                        }
                      // Example: two items give TopnewsCount 2, hide the dummy image and carousel
                      // placeholder, and show ShowIndicators2 only; zero items show the dummy
                      // image and clear both indicators.
                      TopnewsCount = TopNews.Count;
                      if (TopNews.Count >= 1)
                      {
                          ShowDummyImage = false;
                          IsCarouselVisible = false;
                          if (TopNews.Count == 3)
                          {
                            ShowIndicators = true;
                            ShowIndicators2 = false;
                          }
                          else if(TopNews.Count == 2)
                          {
                            ShowIndicators2 = true;
                            ShowIndicators = false;
                          }
                    }
                      else
                      {
                          ShowDummyImage = true;
                          ShowIndicators = false;
                          ShowIndicators2 = false;
                      }

                        // With App.IsTopNewsRF and App.IsFirstTime cleared, later calls, such as
                        // through refresh, take the restore branch instead of fetching again.
                        App.BackUptopnews = TopNews;
                        App.IsTopNewsRF = false;                    
                }

                // Cleared even when App.IsTopNewsRF was false, so the first call is the only one
                // that can take this branch until App.IsFirstTime is set again.
                App.IsFirstTime = false;
            }
            else
            {
                // Nulling first makes the next assignments raise notifications even when the
                // stored reference is already the one being assigned, which the setters would
                // otherwise skip.
                Collection = null;
                TopNews = null;
                Collection = App.moduleCollection;
                TopNews = App.BackUptopnews;
                TopnewsCount = TopNews.Count;
                if (TopNews.Count >= 1)
                {
                    ShowDummyImage = false;
                    IsCarouselVisible = false;
                    if (TopNews.Count == 3)
                    {
                        ShowIndicators = true;
                        ShowIndicators2 = false;
                    }
                    else if(TopNews.Count == 2)
                    {
                        ShowIndicators2 = true;
                        ShowIndicators = false;
                    }
                }
                else
                {
                    ShowDummyImage = true;
                    ShowIndicators = false;
                    ShowIndicators2 = false;
                }
            }
            
            // The finally block below sets this again, so callers always see the blank screen
            // cleared even when an exception was swallowed.
            OperationInProgress = false;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Sorts by Created, newest first, and keeps at most three: five items give the three
        /// newest, two items give both.
        /// </summary>
        public ObservableCollection<results> GetTopThreeNews(ObservableCollection<results> CVData)
        {
            return new ObservableCollection<results>(CVData.OrderByDescending(i => i.Created).Take(3));
        }

        /// <summary>
        /// "refreshTrue" raises the blank screen for the duration of the call; any other value
        /// leaves it alone. The finally block always clears OperationInProgress. The result is
        /// never null: failure, an unexpected type, a null d or an exception all give an empty
        /// collection.
        /// </summary>
        public  async Task<ObservableCollection<results>> GetTopNews(string checkValue)
        {
            if (checkValue == "refreshTrue")
            {
                OperationInProgress = true;  // Appearing Blank Screen
            }

            try
            {
                var urlToInvoke = Config.GetKuberaBannerUrl;
                var token = default(string);
                var message = new StringBuilder();
                // A null token is passed and the StringBuilder collects the service's message,
                // which becomes ErrorMessage when no usable result comes back.
                var result = await ServiceProvider.GetHttpService().GetAsync<TopNews>(token, urlToInvoke, message);
                // GetType is compared exactly, so only an object whose runtime type is TopNews is
                // accepted. A null results list makes the ObservableCollection constructor throw,
                // which is caught and ends with an empty collection.
                if (result != null && result.GetType() == typeof(TopNews) && result.d != null)
                {
                    return new ObservableCollection<results>(result?.d.results);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<results>();
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                OperationInProgress = false;
            }

            return new ObservableCollection<results>();
        }

        /// <summary>
        /// Shows locally stored images first, only filling an image that is still null, then runs
        /// CheckInconsistency for both screen ids. SyncBackground is started without being awaited,
        /// so this method returns before the newer images arrive.
        /// </summary>
        private async Task SetImages()
        {
            try
            {
                var filename = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(filename) && Background == null)
                {
                    Background = ImageSource.FromFile(filename);
                }

                var carfilename = await GetImageTask.GetImageLocal(ScreenID_for_carousel, "Images");
                if (!string.IsNullOrEmpty(carfilename) && BackgroundCarousel == null)
                {
                    BackgroundCarousel = ImageSource.FromFile(carfilename);
                }

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                await GetImageTask.CheckInconsistency(ScreenID_for_carousel);
                OperationInProgress = false;
                SyncBackground();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Replaces each image whenever GetBackgroundImage returns a non-empty path; an empty
        /// string, also returned on an exception there, leaves the current image in place.
        /// </summary>
        async Task SyncBackground()
        {
            var backGroundValue = await GetBackgroundImage(ScreenID_for_bg);
            if (!string.IsNullOrEmpty(backGroundValue))
            {
                Background = ImageSource.FromFile(backGroundValue);
            }
            
            var carouselcroundValue = await GetBackgroundImage(ScreenID_for_carousel);
            if (!string.IsNullOrEmpty(carouselcroundValue))
            {
                BackgroundCarousel = ImageSource.FromFile(carouselcroundValue);
            }
        }

        /// <summary>
        /// fromRefresh false sets App.IsNetOn to true. FromDevice builds the rows from the passed
        /// module JSON and refreshes counts, while FromServer fetches the module list. Both paths
        /// rebuild App.moduleCollection and assign a copy to Collection.
        /// </summary>
        async Task FillCollections(bool fromRefresh = false, CacheSettings cacheLoad = CacheSettings.FromServer, string modules = null)
        {

            #region ShowModules
            try
            {
                if (!fromRefresh)
                {
                    App.IsNetOn = true;
                }

                ModuleApplication modulesApplication = null;

                try
                {
                    if (cacheLoad == CacheSettings.FromDevice)//load module count info and try to load server values for updation
                    {

                        // Starts a server refresh of modules in the background and discards its
                        // result, so rows are built from the device JSON without waiting.
                        Task.Run(() =>
                       {
                           GetModulesTask.GetAvaillableModulesWithCount(false);
                       });

                        if (!string.IsNullOrEmpty(modules))
                        {
                            modulesApplication = JsonConvert.DeserializeObject<ModuleApplication>(modules); //service result list object
                        }

                        // Empty or missing device JSON either shows the alert and leaves
                        // modulesApplication null, or fetches from the server. A null list makes
                        // the loop conditions below compare against null, which is false, so
                        // Collection ends up empty.
                        if (modulesApplication == null || modulesApplication?.MstApplicationCollection?.MstApplication?.Count < 1)
                        {
                            if (!App.IsModuleServiceUp)
                            {
                                await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                            }
                            else
                            {
                                modulesApplication = await GetModulesTask.GetAvaillableModulesWithCount(false);
                            }
                            IsComingSoonVisible = false;
                            isVisible = false;
                        }
                        else
                        {
                            IsComingSoonVisible = true;
                            isVisible = true;
                            // The device JSON already lists the modules, so only their counts are
                            // refreshed here.
                            modulesApplication = await GetModulesTask.GetCountAlone(modulesApplication, true, true); //as security is affected
                        }

                        // Phones take modules in pairs. Five modules give i = 0, 2, 4 and rows
                        // (0,1), (2,3) and (4, placeholder), where the placeholder is a new
                        // MstApplication with visibility false.
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            App.moduleCollection = new ObservableCollection<ModuleCollection>();

                            for (int i = 0; i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count; i = i + 2)
                            {
                                var modA = i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i] :
                                    new MstApplication() { visibility = false };
                                var modB = (i + 1) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i + 1] :
                                    new MstApplication() { visibility = false };

                                App.moduleCollection.Add(new ModuleCollection()
                                {
                                    Left = modA,
                                    Right = modB
                                });
                            }
                            Collection = new ObservableCollection<ModuleCollection>(App.moduleCollection);
                        }
                        else
                        {
                            App.moduleCollection = new ObservableCollection<ModuleCollection>();

                            // Other idioms take modules in threes, with the second item in Middle
                            // and the third in Right. Five modules give rows (0,1,2) and
                            // (3,4,placeholder).
                            for (int i = 0; i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count; i = i + 3)
                            {
                                var modA = i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                     modulesApplication?.MstApplicationCollection?.MstApplication[i] :
                                    new MstApplication() { visibility = false };
                                var modB = (i + 1) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i + 1] :
                                    new MstApplication() { visibility = false };
                                var modC = (i + 2) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i + 2] :
                                    new MstApplication() { visibility = false };

                                App.moduleCollection.Add(new ModuleCollection()
                                {
                                    Left = modA,
                                    Right = modC,
                                    Middle = modB
                                });
                            }
                            // App.moduleCollection keeps the rows so that a later
                            // InitialiseViewModel call can restore them without another load.
                            Collection = new ObservableCollection<ModuleCollection>(App.moduleCollection);
                        }
                    }
                    else//load server module values from services
                    {
                        // When the server returns at least one module, the result is replaced by
                        // the JSON ITicketCountService then holds, if that is non-empty.
                        modulesApplication = await GetModulesTask.GetAvaillableModulesWithCount(false);
                        if (modulesApplication !=null && modulesApplication?.MstApplicationCollection?.MstApplication?.Count >= 1)
                        {
                            modules = DependencyService.Get<ITicketCountService>().GetModules();
                            if (!string.IsNullOrEmpty(modules))
                            {
                                modulesApplication = JsonConvert.DeserializeObject<ModuleApplication>(modules); //service result list object
                            }

                            IsComingSoonVisible = false;
                            isVisible = false;
                        }
                        else
                        {
                            IsComingSoonVisible = true;
                            isVisible = true;
                        }

                        // Shown after the list has been fetched and before the rows are built, so
                        // the rows still appear behind the alert.
                        if (!App.IsModuleServiceUp)
                        {
                            await Application.Current.MainPage.DisplayAlert("Service Down", "Some back-end services not available. Please try later.", "OK");
                        }

                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            App.moduleCollection = new ObservableCollection<ModuleCollection>();

                            for (int i = 0; i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count; i = i + 2)
                            {
                                var modA = i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i] :
                                    new MstApplication() { visibility = false };
                                var modB = (i + 1) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i + 1] :
                                    new MstApplication() { visibility = false };

                                App.moduleCollection.Add(new ModuleCollection()
                                {
                                    Left = modA,
                                    Right = modB
                                });
                            }
                            Collection = new ObservableCollection<ModuleCollection>(App.moduleCollection);
                        }
                        else
                        {
                            App.moduleCollection = new ObservableCollection<ModuleCollection>();

                            for (int i = 0; i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count; i = i + 3)
                            {
                                var modA = i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i] :
                                    new MstApplication() { visibility = false };
                                var modB = (i + 1) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i + 1] :
                                    new MstApplication() { visibility = false };
                                var modC = (i + 2) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                    modulesApplication?.MstApplicationCollection?.MstApplication[i + 2] :
                                    new MstApplication() { visibility = false };

                                App.moduleCollection.Add(new ModuleCollection()
                                {
                                    Left = modA,
                                    Right = modC,
                                    Middle = modB
                                });
                            }
                            Collection = new ObservableCollection<ModuleCollection>(App.moduleCollection);
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        // A failure on the device path falls back to the default arguments:
                        // FromServer, fromRefresh false, no module string.
                        if (cacheLoad == CacheSettings.FromDevice)
                        {
                            // The retry uses FromServer, and a failing server path does not retry
                            // again, so this recursion goes at most one level deep.
                            await FillCollections();//on error ,obviously via services
                        }
                    }
                    catch (Exception exx)
                    {
                        //ignored
                    }
                }

                modulesApplication = null;
            }
            catch (Exception ex)
            {
            ;
            }
            #endregion
        }  //this code is loading modules only

        /// <summary>
        /// Runs on each OnCacheUpdated event. It follows the device path of FillCollections but
        /// reads the module JSON itself and fetches with GetAvaillableModulesWithCount(true) when
        /// that JSON is empty. Any exception falls back to a full server load through
        /// FillCollections.
        /// </summary>
        async Task FillCollectionsCache(bool fromRefresh = false)
        {

            #region ShowModules
            try
            {
                if (!fromRefresh)
                {
                    App.IsNetOn = true;
                }

                ModuleApplication modulesApplication = null;

                try
                {
                    var modules = DependencyService.Get<ITicketCountService>().GetModules();

                    if (!string.IsNullOrEmpty(modules))
                    {
                        modulesApplication = JsonConvert.DeserializeObject<ModuleApplication>(modules); //service result list object
                    }

                    // As on the device path of FillCollections, a null modulesApplication after
                    // the alert leaves the loops below without iterations and Collection empty.
                    if (modulesApplication == null || modulesApplication?.MstApplicationCollection?.MstApplication?.Count < 1)
                    {
                        if (!App.IsModuleServiceUp)
                        {
                            await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                        }
                        else
                        {
                            modulesApplication = await GetModulesTask.GetAvaillableModulesWithCount(true);
                        }
                        IsComingSoonVisible = false;
                        isVisible = false;
                    }
                    else
                    {
                        IsComingSoonVisible = true;
                        isVisible = true;
                        modulesApplication = await GetModulesTask.GetCountAlone(modulesApplication, true, true); //as security is affected
                    }

                    // Rows are built the same way as in FillCollections: pairs on phones, triples
                    // elsewhere, padded with invisible placeholders.
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        App.moduleCollection = new ObservableCollection<ModuleCollection>();

                        for (int i = 0; i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count; i = i + 2)
                        {
                            var modA = i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                modulesApplication?.MstApplicationCollection?.MstApplication[i] :
                                new MstApplication() { visibility = false };
                            var modB = (i + 1) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                modulesApplication?.MstApplicationCollection?.MstApplication[i + 1] :
                                new MstApplication() { visibility = false };

                            App.moduleCollection.Add(new ModuleCollection()
                            {
                                Left = modA,
                                Right = modB
                            });
                        }
                        Collection = new ObservableCollection<ModuleCollection>(App.moduleCollection);
                    }
                    else
                    {
                        App.moduleCollection = new ObservableCollection<ModuleCollection>();

                        for (int i = 0; i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count; i = i + 3)
                        {
                            var modA = i < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                 modulesApplication?.MstApplicationCollection?.MstApplication[i] :
                                new MstApplication() { visibility = false };
                            var modB = (i + 1) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                modulesApplication?.MstApplicationCollection?.MstApplication[i + 1] :
                                new MstApplication() { visibility = false };
                            var modC = (i + 2) < modulesApplication?.MstApplicationCollection?.MstApplication?.Count ?
                                modulesApplication?.MstApplicationCollection?.MstApplication[i + 2] :
                                new MstApplication() { visibility = false };

                            App.moduleCollection.Add(new ModuleCollection()
                            {
                                Left = modA,
                                Right = modC,
                                Middle = modB
                            });
                        }
                        Collection = new ObservableCollection<ModuleCollection>(App.moduleCollection);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await FillCollections();//on error ,obviously via services
                    }
                    catch (Exception exx)
                    {
                        //ignored
                    }
                }

                modulesApplication = null;
            }
            catch (Exception ex)
            {
                ;
            }
            #endregion
        }  //this is used for cache update event only

        /// <summary>
        /// Sends an empty token. Returns the service result only when its runtime type is exactly
        /// AppVersionInfo; a null result, another type or an exception give a new AppVersionInfo,
        /// so the caller never receives null.
        /// </summary>
        public async Task<AppVersionInfo> GetAppVersionInfo()
        {
            try
            {
                var urlToInvoke = Config.GetAppVersionUrl;
                var token = "";
                var message = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<AppVersionInfo>(token, urlToInvoke, message);

                if (result != null && result.GetType() == typeof(AppVersionInfo))
                {
                    return result;
                }
                else
                {
                    return new AppVersionInfo();
                }

            }
            catch (Exception ex)
            {
                return new AppVersionInfo();
            }

        }

        /// <summary>
        /// Reads the value stored under the screen id, or an empty string when the key is absent,
        /// and hands it with Config.Appid, Config.Version and Config.Scale to
        /// GetImageTask.GetImage. SyncBackground treats the empty string returned on an exception
        /// as no new image.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {

            try
            {
                var backGround = "";
                if (CrossSecureStorage.Current.HasKey(screenid))
                {
                    backGround = CrossSecureStorage.Current.GetValue(screenid);
                }

                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, backGround, Config.Scale);
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Reruns InitialiseViewModel; once App.IsFirstTime is false this restores Collection and
        /// TopNews from App state instead of fetching them.
        /// </summary>
        public async Task refresh()
        {
            await InitialiseViewModel();
        }

        /// <summary>
        /// Same pattern as GetAppVersionInfo: an empty token, an exact runtime type check, and a
        /// new ShowAlertMessage for a null result, another type or an exception, so null is never
        /// returned.
        /// </summary>
        public async Task<ShowAlertMessage> ShowMessageAlertInfo()
        {
            try
            {
                var urlToInvoke = Config.ShowAlertMessageUrl;
                var token = "";
                var message = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<ShowAlertMessage>(token, urlToInvoke, message);

                if (result != null && result.GetType() == typeof(ShowAlertMessage))
                {
                    return result;
                }
                else
                {
                    return new ShowAlertMessage();
                }

            }
            catch (Exception ex)
            {
                return new ShowAlertMessage();
            }

        }
    }
}
