/*
 * Sends JSON requests and unwraps the shared code/msg/data reply. GetAsync, PostAsync and PutAsync
 * all go through SendAsync. SendAsync adds the stored token as a Bearer header and serializes the
 * body. It turns failed connections, timeouts, unreadable replies, error statuses and nonzero
 * codes into ApiException, so callers catch only that one type. The token is read on every call,
 * so a token stored at login is sent from the next request on.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using PRISAVIO.Utils;

namespace PRISAVIO.Network
{
    /// <summary>
    /// 接口请求：服务器地址取自环境变量 API_BASE_URL，任何失败都抛出 ApiException
    /// </summary>
    public static class NetworkManager
    {
        /// <summary>
        /// Relative urls resolve against BaseAddress, while absolute urls are sent as given. A
        /// reply slower than 15 seconds surfaces below as TaskCanceledException.
        /// </summary>
        private static readonly HttpClient Client = new()
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "http://127.0.0.1:5080/"),
            Timeout = TimeSpan.FromSeconds(15)
        };

        /// <summary>
        /// 服务器统一返回格式，code 为 0 表示成功
        /// </summary>
        private class ApiResult<T>
        {
            public int code { get; set; }
            public string msg { get; set; }
            public T data { get; set; }
        }

        public static Task<T> GetAsync<T>(string url)
        {
            return SendAsync<T>(HttpMethod.Get, url, null);
        }

        public static Task<T> PostAsync<T>(string url, object body)
        {
            // A null body is sent as "{}", so POST and PUT always carry JSON content.
            return SendAsync<T>(HttpMethod.Post, url, body ?? new object());
        }

        public static Task<T> PutAsync<T>(string url, object body)
        {
            return SendAsync<T>(HttpMethod.Put, url, body ?? new object());
        }

        private static async Task<T> SendAsync<T>(HttpMethod method, string url, object body)
        {
            using var request = new HttpRequestMessage(method, url);
            var token = AppStorage.Instance.Get("Token", "");
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            string text;
            int status;
            try
            {
                using var response = await Client.SendAsync(request);
                status = (int)response.StatusCode;
                text = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException)
            {
                throw new ApiException("网络连接失败，请检查网络");
            }
            catch (TaskCanceledException)
            {
                throw new ApiException("请求超时，请稍后重试");
            }

            ApiResult<T> result;
            try
            {
                // An empty or non-JSON body, such as a bare 404 for an unknown path, leaves result
                // null, and the next check reports it as 服务器异常（404）.
                result = JsonConvert.DeserializeObject<ApiResult<T>>(text);
            }
            catch (JsonException)
            {
                result = null;
            }
            // 非 2xx 却没有错误码（如网关错误页）同样算失败
            if (result == null || (result.code == 0 && (status < 200 || status > 299)))
            {
                throw new ApiException($"服务器异常（{status}）");
            }
            // A nonzero code wins over the HTTP status. A 400 reply with msg 账号或密码错误 yields that
            // text, and the same reply with an empty msg yields 请求失败（400）.
            if (result.code != 0)
            {
                throw new ApiException(string.IsNullOrEmpty(result.msg) ? $"请求失败（{result.code}）" : result.msg);
            }
            return result.data;
        }
    }
}
