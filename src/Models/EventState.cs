/*
 * Event states, written to and read from JSON by name rather than number.
 */
using System.Text.Json.Serialization;

namespace ClassLibraryShared.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum EventState
    {
        要收錢, 要手動, 要上架, 要處理幽冥界, 要處理珍品, 要處理錯誤偃師技能, 要處理買不到藥水
    }
}
