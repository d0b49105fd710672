/*
 * Request body carrying a single EventAction value in Event.
 */
namespace ClassLibraryShared.Models
{
    public class UserEventRequest
    {
        public EventAction Event { get; set; }
    }
}
