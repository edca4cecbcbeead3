namespace PRISAVIO.Model
{
    /// <summary>
    /// 主窗口广播：MainType 0 隐藏，1 设置页，2 充值页，3 显示面试页，4 显示充值页
    /// </summary>
    public class EventMain
    {
        public bool IsSend { get; set; }
        public int MainType { get; set; }
    }
}
