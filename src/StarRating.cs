using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A row of five stars. index is the rating chosen ("0" for none, "1" to "5"); tapping a star
    /// sets it unless the rating is read-only. isFeedback draws the larger stars of the feedback
    /// forms. isComptency marks the small stars of the competency lists; it is read when a rating
    /// is built.
    /// </summary>
    public class StarRating : StackLayout
    {
        public const int StarCount = 5;

        public static bool isComptency { get; set; }

        /// <summary>
        /// The row that holds the star labels.
        /// </summary>
        public StackLayout star { get; }

        string _index = "0";

        public string index
        {
            get => _index;
            set { _index = value ?? "0"; Paint(); }
        }

        /// <summary>
        /// The rating first shown, before any tap.
        /// </summary>
        public string currentIndex { get; set; }

        double _starWidth, _starHeight;

        public double StartWidth
        {
            get => _starWidth;
            set { _starWidth = value; Paint(); }
        }

        public double StarHeight
        {
            get => _starHeight;
            set { _starHeight = value; Paint(); }
        }

        public StarRating(string rating, bool isFeedback, bool isReadOnly)
        {
            _starWidth = _starHeight = isFeedback ? 40 : isComptency ? 15 : 30;
            currentIndex = rating;
            star = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
            for (int i = 1; i <= StarCount; i++)
            {
                var label = new Label { Text = "\u2606", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = global::JalveTo.Style.BrandColor };
                if (!isReadOnly)
                {
                    var value = i.ToString();
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => index = value;
                    label.GestureRecognizers.Add(tap);
                }
                star.Children.Add(label);
            }
            Children.Add(star);
            index = rating;
        }

        void Paint()
        {
            if (star == null)
                return;
            int.TryParse(_index, out int chosen);
            for (int i = 0; i < star.Children.Count; i++)
            {
                var label = (Label)star.Children[i];
                label.Text = i < chosen ? "\u2605" : "\u2606";
                label.WidthRequest = _starWidth;
                label.HeightRequest = _starHeight;
                label.FontSize = _starHeight * 0.8;
            }
        }
    }
}
