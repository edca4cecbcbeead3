/*
 * Latest release from api/v1/version. VersionControl offers UpdateWindow when this version is
 * newer.
 */
namespace PRISAVIO.Model
{
    /// <summary>
    /// 最新版本信息
    /// </summary>
    public class VersionBean
    {
        public string version { get; set; }
        public string content { get; set; }
        public bool is_force { get; set; }
        public string url { get; set; }
    }
}
