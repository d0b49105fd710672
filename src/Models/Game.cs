/*
 * Games, serialized by name; None is the zero value, so it is also default(Game).
 */
using System.Text.Json.Serialization;

namespace ClassLibraryShared.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum Game
    {
        None, Ghost, Viking, AgeOfEmpires
    }
}
