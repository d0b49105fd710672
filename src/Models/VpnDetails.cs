namespace ClassLibraryShared.Models
{
    public class VpnDetails
    {
        /// <summary>
        /// 實體 IP
        /// </summary>
        public required string Ip { get; set; }

        /// <summary>
        /// 被封鎖的時間
        /// </summary>
        public DateTime BanedAt { get; set; }
    }
}
