/*
 * Shows a message with a configurable confirm label. OnSure fires from OnClosed, so confirm,
 * cancel, the close button and any other way of closing all invoke it.
 */
using System;
using System.Windows;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    /// <summary>
    /// 提示弹框
    /// </summary>
    public partial class TipsWindow : Window
    {
        // 定义一个委托事件
        public Action OnSure { get; set; }

        public TipsWindow(string Tips, string SureText)
        {
            InitializeComponent();
            TbTips.Text = Tips;
            BtSure.Content = SureText;
        }

        //关闭弹框
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        //关闭弹框
        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void BtSure_Click(object sender, RoutedEventArgs e)
        {
            // OnSure runs once, through OnClosed.
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            //取消也刷新
            OnSure?.Invoke();
            // The callback runs before base.OnClosed raises the Closed event, so it runs ahead of
            // any Closed handlers.
            base.OnClosed(e);
        }
    }
}
