/*
 * LiteDB record that holds the module list as one string under an integer id.
 */
using LiteDB;

namespace JalveTo.Services
{
    public class JalveToModules
    {
        [BsonId]
        public int Id { get; set; }
        public string Modules { get; set; }
    }
}
