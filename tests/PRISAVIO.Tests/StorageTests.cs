/*
 * Checks that AppStorage values outlive the instance that wrote them, and that UserUtils reads the
 * meet type from the UserInfo JSON and clears user and token together.
 */
using Newtonsoft.Json;
using PRISAVIO.Model;
using PRISAVIO.Utils;
using Xunit;

namespace PRISAVIO.Tests
{
    public class StorageTests
    {
        [Fact]
        public void AppStorage_KeepsValueAcrossNewInstance_AndGivesDefaultForMissingKey()
        {
            AppStorage.Instance.Put("SetRole", "前端工程师");
            // A fresh instance still sees the value, so storage is not held per object.
            Assert.Equal("前端工程师", new AppStorage().Get("SetRole", ""));
            Assert.Equal("none", new AppStorage().Get("NoSuchKey", "none"));
        }

        [Fact]
        public void UserUtils_ReadsStoredMeetType_AndClearDropsUserAndToken()
        {
            AppStorage.Instance.Put("UserInfo", JsonConvert.SerializeObject(new UserBean { username = "u", type = 2 }));
            AppStorage.Instance.Put("Token", "token");
            // The stored JSON has type 2, which GetMeetType returns.
            Assert.Equal(2, UserUtils.GetMeetType());

            UserUtils.ClearUserInfo();
            Assert.Null(UserUtils.GetUserInfo());
            Assert.Equal("", new AppStorage().Get("Token", ""));

            // SelectMeetWindow stores "null" when no user was stored.
            AppStorage.Instance.Put("UserInfo", "null");
            // A JSON null means no user, so the meet type falls back to 0.
            Assert.Equal(0, UserUtils.GetMeetType());
        }
    }
}
