/*
 * Event actions travel in JSON by member name, so renaming a member breaks existing payloads.
 */
using System.Text.Json.Serialization;

namespace ClassLibraryShared.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum EventAction
    {
        已收錢, 已全部上架, 沒錢開店, 幽冥界, 珍品, 買不到藥水, 錯誤偃師技能, 新增, 可工作, 帳號或密碼錯誤, 
        無法放棄日常, 已完成前置, 沒寶圖任務也無法接寶圖任務
    }
}
