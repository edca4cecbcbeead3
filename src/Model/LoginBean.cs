/*
 * Login reply: bearer token plus user. user/info fills only the user.
 */
namespace PRISAVIO.Model
{
    /// <summary>
    /// 登录与用户信息接口的返回
    /// </summary>
    public class LoginBean
    {
        public string token { get; set; }
        public UserBean user { get; set; }
    }
}
