namespace ClassLibraryShared.Models
{
    public class Computer
    {
        /// <summary>
        /// Code is declared required, so every object initializer must set it.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// CPU 編號 或軟體 UUID
        /// </summary>
        public required string Code { get; set; }

        /// <summary>
        /// 最後一次外掛的運作時間
        /// </summary>
        public DateTime LastWorkingTime { get; set; }
    }
}
