/*
 * A failure whose Message is shown to the user unchanged through ShowTips.
 */
using System;

namespace PRISAVIO.Network
{
    /// <summary>
    /// 接口请求失败，Message 为给用户看的原因
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message)
        {
        }
    }
}
