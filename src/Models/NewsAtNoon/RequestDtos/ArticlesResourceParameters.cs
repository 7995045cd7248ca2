/*
 * Request parameter type with no members, so its instances carry no data.
 */
namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class ArticlesResourceParameters
    {
    }
}
