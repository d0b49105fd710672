/*
 * CreatedAt and UpdatedAt default to local DateTime.Now when the object is built, and Server,
 * Account and Password must be set on creation.
 */
namespace ClassLibraryShared.Models
{
    public class User
    {

        public int Id { get; set; }
        public string? Name { get; set; }
        public required string Server { get; set; }
        public required string Account { get; set; }
        public required string Password { get; set; }
        public DateTime? LastStoreOpeningTime { get; set; }
        public int? Level { get; set; }
        public long? SilverTicket { get; set; }
        public long? Silver { get; set; }
        public long? Ingot { get; set; }
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
    }
}
