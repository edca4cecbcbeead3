namespace PRISAVIO.Model
{
    /// <summary>
    /// 充值记录，buy_type 3 支付宝，4 微信；status 1 未支付，2 已支付
    /// </summary>
    public class RechargeBean
    {
        public string order_id { get; set; }
        public int amount { get; set; }
        public int buy_type { get; set; }
        public int status { get; set; }
        public string create_time { get; set; }
    }
}
