/*
 * Runs the client's own NetworkManager calls against the server NetworkManager points at, using
 * the same AppStorage token the windows use. Each test logs in a fresh user, so that user's orders
 * and balance start empty. The tests check both the answers and how failures arrive as
 * ApiException messages.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;
using Xunit;

// The calls share the stored token, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRISAVIO.Tests
{
    /// <summary>
    /// The client's calls, as its windows make them, against the stand-in server that tests/run starts.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// Eight hex characters of a new Guid give a name unlikely to repeat.
        /// </summary>
        private static string NewUsername() => "user" + Guid.NewGuid().ToString("N")[..8];

        /// <summary>
        /// Logs a new user in and stores the token, as LoginWindow does.
        /// </summary>
        private static async Task<LoginBean> LoginNewUser()
        {
            var login = await NetworkManager.PostAsync<LoginBean>("api/v1/user/login", new { username = NewUsername(), password = "secret" });
            // Storing the token makes every later NetworkManager call send it as the Bearer
            // header.
            AppStorage.Instance.Put("Token", login.token);
            return login;
        }

        [Fact]
        public async Task Login_AnswersTokenAndUser_ThenStoredTokenIsSent()
        {
            // Starts with no stored token, so the token sent afterwards can only be the one from
            // this login.
            AppStorage.Instance.Remove("Token");
            var login = await LoginNewUser();
            Assert.False(string.IsNullOrEmpty(login.token));

            var info = await NetworkManager.GetAsync<LoginBean>("api/v1/user/info");
            Assert.Equal(login.user.username, info.user.username);
        }

        [Fact]
        public async Task Failures_ArriveAsApiExceptionWithMessage()
        {
            var username = NewUsername();
            // The first login with this name sets its password to "right".
            await NetworkManager.PostAsync<LoginBean>("api/v1/user/login", new { username, password = "right" });
            var refused = await Assert.ThrowsAsync<ApiException>(
                () => NetworkManager.PostAsync<LoginBean>("api/v1/user/login", new { username, password = "wrong" }));
            Assert.Equal("账号或密码错误", refused.Message);

            var notFound = await Assert.ThrowsAsync<ApiException>(() => NetworkManager.GetAsync<object>("api/v1/no_such_call"));
            // An unknown path answers with a bare 404, so the message carries the HTTP status.
            Assert.Contains("404", notFound.Message);

            // Binding port 0 yields a free port, and stopping the listener leaves nothing there,
            // so the connection fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // An absolute url bypasses BaseAddress, and the refused connection becomes the
            // network-failure message.
            var unreachable = await Assert.ThrowsAsync<ApiException>(
                () => NetworkManager.GetAsync<VersionBean>($"http://127.0.0.1:{closedPort}/api/v1/version"));
            Assert.False(string.IsNullOrEmpty(unreachable.Message));
        }

        [Fact]
        public async Task Logout_EndsTheStoredToken()
        {
            await LoginNewUser();
            // The null body goes out as "{}". The client still holds the token afterwards, but the
            // server no longer accepts it.
            await NetworkManager.PostAsync<object>("api/v1/user/logout", null);
            await Assert.ThrowsAsync<ApiException>(() => NetworkManager.GetAsync<LoginBean>("api/v1/user/info"));
        }

        [Fact]
        public async Task ChangeMeetType_ThenUserInfoHasIt()
        {
            await LoginNewUser();
            await NetworkManager.PutAsync<object>("api/v1/user/change_user_type/1", null);
            Assert.Equal(1, (await NetworkManager.GetAsync<LoginBean>("api/v1/user/info")).user.type);
        }

        [Fact]
        public async Task Rename_ThenUserInfoHasNickname()
        {
            await LoginNewUser();
            await NetworkManager.PutAsync<object>("api/v1/user/nickname", new { nickname = "小明" });
            Assert.Equal("小明", (await NetworkManager.GetAsync<LoginBean>("api/v1/user/info")).user.nickname);
        }

        [Fact]
        public async Task Order_StaysUnpaidUntilPaid_ThenListedAndCredited()
        {
            await LoginNewUser();
            var order = await NetworkManager.PostAsync<OrderBean>("api/v1/order/create", new { amount = 30, buy_type = 4 });
            Assert.False(string.IsNullOrEmpty(order.code_url));
            // Status 1 means the order stays unpaid until stub/pay is called.
            Assert.Equal(1, await NetworkManager.GetAsync<int>("api/v1/order/status/" + order.order_id));

            // A plain client sends the stub/pay call. It needs API_BASE_URL to be set and to end
            // in "/" for the path to join correctly.
            using var http = new HttpClient();
            var baseUrl = Environment.GetEnvironmentVariable("API_BASE_URL");
            (await http.PostAsync(baseUrl + "stub/pay/" + order.order_id, null)).EnsureSuccessStatusCode();
            Assert.Equal(2, await NetworkManager.GetAsync<int>("api/v1/order/status/" + order.order_id));

            var records = await NetworkManager.GetAsync<RechargeRecord>("api/v1/order/page?page_num=1&page_size=100");
            // The fresh user has only this order, so the total is 1 and the order is the first
            // record.
            Assert.Equal(1, records.total);
            Assert.Equal((order.order_id, 30, 4, 2), (records.data[0].order_id, records.data[0].amount, records.data[0].buy_type, records.data[0].status));
            // Paying credits the order's 30 to the balance.
            Assert.Equal(30, (await NetworkManager.GetAsync<LoginBean>("api/v1/user/info")).user.balance);
        }

        [Fact]
        public async Task Version_AnswersLatestRelease()
        {
            var latest = await NetworkManager.GetAsync<VersionBean>("api/v1/version");
            // These values come from the server's version.json, so the assertions and that file
            // must change together.
            Assert.Equal("1.0.1", latest.version);
            Assert.False(latest.is_force);
            Assert.False(string.IsNullOrEmpty(latest.url));
        }
    }
}
