/*
 * Queue entry with required login fields; Modes starts as an empty list rather than null, and Id
 * starts at 0.
 */
using System.Diagnostics.CodeAnalysis;

namespace ClassLibraryShared.Models
{
    public class UserQueueDto
    {
        public int Id { get; set; } = 0;
        public required string Server { get; set; }
        public required string Account { get; set; }
        public required string Password { get; set; }
        public List<string> Modes { get; set; } = [];
    }
}
