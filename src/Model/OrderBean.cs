/*
 * Plain data holder carrying the reply from order creation.
 */
namespace PRISAVIO.Model
{
    /// <summary>
    /// 创建订单的返回，code_url 为二维码内容
    /// </summary>
    public class OrderBean
    {
        public string order_id { get; set; }
        public string code_url { get; set; }
    }
}
