/*
 * Id, IsTestVersion and VersionType start at 0, false and Versions.Normal, while Deadline stays
 * null unless set.
 */
namespace ClassLibraryShared.Models
{
    public class Certification
    {
        public string UUID { get; set; }
        public string CpuId { get; set; }
        public int Id { get; set; } = 0;
        public bool IsTestVersion { get; set; } = false;
        public DateTime? Deadline { get; set; }

        /// <summary>
        /// 使用 0、1、2 表示不同授權版本
        /// </summary>
        public Versions? VersionType { get; set; } = Versions.Normal;
    }
}
