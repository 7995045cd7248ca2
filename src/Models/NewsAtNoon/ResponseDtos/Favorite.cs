/*
 * A favourite article keyed in LiteDB by ArticleId; the Article object is not stored and must be
 * filled after loading.
 */
using LiteDB;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class Favorite
    {
        [BsonId]
        public string ArticleId { get; set; }
        [BsonIgnore]
        public Article Article { get; set; }
    }
}
