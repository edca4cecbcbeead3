/*
 * One page of recharge records, with the server's total count beside them.
 */
using System.Collections.Generic;

namespace PRISAVIO.Model
{
    /// <summary>
    /// 充值记录分页
    /// </summary>
    public class RechargeRecord
    {
        public int total { get; set; }
        public List<RechargeBean> data { get; set; }
    }
}
