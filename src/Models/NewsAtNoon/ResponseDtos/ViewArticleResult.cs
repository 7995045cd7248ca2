/*
 * Result for viewing an article, adding nothing beyond the base success flag and message.
 */
namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class ViewArticleResult : BaseResult
    {
    }
}
