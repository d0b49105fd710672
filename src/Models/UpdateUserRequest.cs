/*
 * Every field is nullable, so a request can leave any of them unset as null.
 */
namespace ClassLibraryShared.Models
{
    public class UpdateUserRequest
    {
        public string? Name { get; set; }
        public int? Level { get; set; }
        public long? SilverTicket { get; set; }
        public long? Silver { get; set; }
        public long? Ingot { get; set; }
    }
}
