/*
 * Results reported by the queue status call, exchanged in JSON as member names.
 */
using System.Text.Json.Serialization;

namespace ClassLibraryShared.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UserServiceStatus
    {
        Success, IsSuspend, Complete, ClientError, ServerError, UserNull
    }
}
