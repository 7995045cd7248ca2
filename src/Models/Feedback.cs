/*
 * Holds one feedback entry: title, rating as text, who gave it and comments.
 */
namespace JalveTo.Models
{
    public class Feedback
    {
        public string Title { get; set; }
        public string Rating { get; set; }
        public string FeedbackGivenBy { get; set; }
        public string Comments { get; set; }
    }
}
