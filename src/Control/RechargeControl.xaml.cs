/*
 * Checks the typed amount, creates an order on the server and shows its payment code in
 * PayCodeWindow. The overlay covers the page while the request runs.
 */
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;
using PRISAVIO.WindowXaml;

namespace PRISAVIO.Control
{
    /// <summary>
    /// 充值页
    /// </summary>
    public partial class RechargeControl : UserControl
    {
        public RechargeControl()
        {
            InitializeComponent();
        }

        private void BtAlipay_Click(object sender, RoutedEventArgs e)
        {
            CreateOrder(3);
        }

        private void BtWechat_Click(object sender, RoutedEventArgs e)
        {
            CreateOrder(4);
        }

        /// <summary>
        /// 创建订单并弹出支付二维码，buyType 3 支付宝，4 微信
        /// </summary>
        private async void CreateOrder(int buyType)
        {
            // Only a whole positive number passes: "50" does, while "12.5", "0" and an empty box
            // show the tip and send nothing.
            if (!int.TryParse(TbAmount.Text.Trim(), out var amount) || amount <= 0)
            {
                OftenUtlis.ShowTips("请输入正确的充值金额");
                return;
            }

            LoadingOverlay.Show(LoadingGrid, "下单中...");
            try
            {
                var orderBean = await NetworkManager.PostAsync<OrderBean>("api/v1/order/create", new { amount, buy_type = buyType });
                LoadingOverlay.Hide();
                // This is modal, so the page waits here until the payment window closes.
                new PayCodeWindow(orderBean.order_id, orderBean.code_url, buyType).ShowDialog();
            }
            catch (ApiException ex)
            {
                LoadingOverlay.Hide();
                OftenUtlis.ShowTips(ex.Message);
            }
        }
    }
}
