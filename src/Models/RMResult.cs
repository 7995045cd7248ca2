/*
 * Wraps an hrmsresponse under the matching hrmsresponse JSON key.
 */
namespace JalveTo.Models
{
    public class RMResult
    {
        public hrmsresponse hrmsresponse { get; set; }
    }
}
