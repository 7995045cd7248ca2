/*
 * Holds an image both as a URL and as a Base64 string.
 */
namespace JalveTo.Models
{
    public class OblelinImage
    {
        public string ImageURL { get; set; }
        public string ImageBase64string { get; set; }
    }
}
