/*
 * Reads the user that login stores as JSON under UserInfo. ClearUserInfo removes the user together
 * with the token, and after that startup opens LoginWindow.
 */
using Newtonsoft.Json;
using PRISAVIO.Model;

namespace PRISAVIO.Utils
{
    /// <summary>
    /// 本地用户信息
    /// </summary>
    public static class UserUtils
    {
        /// <summary>
        /// 储存的用户，没有时为 null
        /// </summary>
        public static UserBean GetUserInfo()
        {
            var json = AppStorage.Instance.Get("UserInfo", "");
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<UserBean>(json);
        }

        /// <summary>
        /// 储存用户的面试类型，没有用户时为 0
        /// </summary>
        public static int GetMeetType()
        {
            // Gives 0 when no user is stored. MeetControl shows both 0 and 3 as all venues.
            return GetUserInfo()?.type ?? 0;
        }

        /// <summary>
        /// 清除用户信息和登录凭证
        /// </summary>
        public static void ClearUserInfo()
        {
            AppStorage.Instance.Remove("UserInfo");
            AppStorage.Instance.Remove("Token");
        }
    }
}
