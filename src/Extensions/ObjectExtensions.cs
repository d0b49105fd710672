/*
 * Serializes any object to indented camelCase JSON through one shared options instance, so every
 * call uses the same settings.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ClassLibraryShared.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Unlike FileHelper's options, DefaultIgnoreCondition.Never writes every property, so
        /// nulls and defaults still appear.
        /// </summary>
        private static readonly JsonSerializerOptions jsonSerializerOptions = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            WriteIndented = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, // 避免中文被轉義
            DefaultIgnoreCondition = JsonIgnoreCondition.Never
        };

        public static string ToFormatJsonStr(this object obj)
        {
            return JsonSerializer.Serialize(obj, jsonSerializerOptions);
        }
    }
}
