namespace PRISAVIO.Model
{
    /// <summary>
    /// 用户信息，type 为面试类型：1 国内，2 国外，3 全部
    /// </summary>
    public class UserBean
    {
        public string username { get; set; }
        public string nickname { get; set; }
        public int type { get; set; }
        public int balance { get; set; }
    }
}
