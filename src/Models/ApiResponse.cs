/*
 * Generic envelope pairing a payload of type T with a message string.
 */
namespace ClassLibraryShared.Models
{
    public class ApiResponse<T>
    {
        public T Data { get; set; }
        public string Message { get; set; }
    }
}
