using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of RATE THE APP: the categories a rating may be given for (the server's feedback
    /// modules) and the posting of a rating.
    /// </summary>
    public class FeedbackViewModel : BaseViewModel
    {
        private List<string> ratingCategory = new List<string>();
        private string selectedCategory;
        private string message;

        public List<string> RatingCategory
        {
            get { return ratingCategory; }
            set { ratingCategory = value; OnPropertyChanged(nameof(RatingCategory)); }
        }

        public string SelectedCategory
        {
            get { return selectedCategory; }
            set { selectedCategory = value; OnPropertyChanged(nameof(SelectedCategory)); }
        }

        /// <summary>
        /// What the server answered to the last rating, shown once it is posted.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; OnPropertyChanged(nameof(Message)); }
        }

        public FeedbackViewModel()
        {
            GetCategories();
        }

        async void GetCategories()
        {
            var categories = await ServiceProvider.GetHttpService().GetAsync<List<string>>("", Config.GetModules, new StringBuilder());
            if (categories != null)
            {
                RatingCategory = categories;
            }
        }

        /// <summary>
        /// Posts the rating (1 to 5) with its category and comments to Config.PostFeedback.
        /// </summary>
        public async Task PostRating(string category, string ratedBy, string rating, string comments)
        {
            OperationInProgress = true;
            var feedback = new Feedback { Title = category, Rating = rating, FeedbackGivenBy = ratedBy, Comments = comments };
            var errors = new StringBuilder();
            var result = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(System.Net.Http.HttpMethod.Post, Common.Serialise(feedback), Config.PostFeedback, errors);
            Message = result?.message ?? errors.ToString();
            OperationInProgress = false;
        }
    }
}
