/*
 * Shows a payment QR code and polls the server until the order is paid. The constructor picks the
 * prompt and code style from buyType, draws the code, then starts a 1.5-second timer that queries
 * the order status. When the status is 2, the timer stops and the user profile is fetched and
 * cached under "UserInfo". The window then closes on the UI thread with a success tip, and
 * OnClosed stops and disposes the timer whichever way the window ends.
 */
using Newtonsoft.Json;
using QRCoder;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PRISAVIO.Control;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;
using System.Timers;

namespace PRISAVIO.WindowXaml
{
    /// <summary>
    /// 支付弹框
    /// </summary>
    public partial class PayCodeWindow : Window
    {
        private readonly string codeString;
        private readonly string orderId;
        /// <summary>
        /// Created by InitOrderQueryTimer in the constructor; OnClosed stops and disposes it, hence
        /// the null-conditional calls there.
        /// </summary>
        private System.Timers.Timer _orderTimer;

        public PayCodeWindow(string orderId, string codeString, int buyType)
        {
            InitializeComponent();
            this.codeString = codeString;
            this.orderId = orderId;
            // buyType 4 selects one scan prompt and a code with a logo in its centre; any other
            // value selects the other prompt and a plain code.
            if (buyType == 4)
            {
                Tbdesc.Text = "请打开微信扫码支付";
            } else
            {
                Tbdesc.Text = "请打开支付宝扫码支付";
            }

            InitCode(buyType);
            InitOrderQueryTimer();
        }

        // 初始化订单轮询计时器
        private void InitOrderQueryTimer()
        {
            // 设置轮询间隔为 1500 毫秒（1.5 秒）
            _orderTimer = new System.Timers.Timer(1500);
            // 关联 Elapsed 事件，调用 QueryOrder 方法
            _orderTimer.Elapsed += (s, e) => QueryOrder();
            // 设置计时器自动重置
            _orderTimer.AutoReset = true;
            // 启动计时器
            _orderTimer.Enabled = true;
        }

        // 查询订单状态方法
        private async void QueryOrder()
        {
            try
            {
                // Runs on a thread-pool thread every 1.5 s until the order is paid or the window
                // closes; a failed query is ignored and simply retried on the next tick.
                int status = await NetworkManager.GetAsync<int>("api/v1/order/status/" + this.orderId);
                // status 为 2 表示支付成功
                if (status == 2)
                {
                    // 停止轮询，一次支付只刷新一次
                    _orderTimer.Stop();
                    // Not awaited: QueryOrder returns right away, and GetUserInfo moves back to
                    // the UI thread itself to close the window.
                    GetUserInfo();
                }
            }
            catch (ApiException)
            {
            }
        }

        private async void GetUserInfo()
        {
            try
            {
                var userBean = (await NetworkManager.GetAsync<LoginBean>("api/v1/user/info")).user;
                //储存用户信息
                if (userBean != null)
                {
                    var userJson = JsonConvert.SerializeObject(userBean);
                    AppStorage.Instance.Put("UserInfo", userJson);
                }

                // This method continues on a thread-pool thread after the await, so Close and the
                // tip must be marshalled to the window's dispatcher.
                Dispatcher.Invoke(() =>
                {
                    this.Close();
                    OftenUtlis.ShowTips("充值成功，请在个人中心查看");
                });
            }
            catch (ApiException)
            {
                // A failed profile fetch still closes with the same tip, because the order status
                // had already reported payment.
                Dispatcher.Invoke(() =>
                {
                    this.Close();
                    OftenUtlis.ShowTips("充值成功，请在个人中心查看");
                });
            }
        }

        private void InitCode(int buyType)
        {
            if (!string.IsNullOrEmpty(codeString))
            {
                if (buyType == 4)
                {
                    // If the logo file is missing, new Bitmap throws, and nothing between here and
                    // the constructor catches it.
                    string logoPath = AppDomain.CurrentDomain.BaseDirectory + "/Image/logo_show.png";
                    IgCode.Source = GenerateWithLogo(codeString, logoPath);
                    return;
                }

                IgCode.Source = GenerateQRCode(codeString);
            }
        }

        /// <summary>
        /// 基础二维码生成
        /// </summary>
        public static BitmapImage GenerateQRCode(string text, int pixelsPerModule = 20)
        {
            using var qrGenerator = new QRCodeGenerator();
            using var qrCodeData = qrGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q); // Q级容错
            using var qrCode = new QRCode(qrCodeData);

            // 获取 Bitmap 对象
            using var bitmap = qrCode.GetGraphic(pixelsPerModule);
            // At 20 pixels per module, a 21-module code plus a 4-module quiet zone on each side
            // comes out 29 × 20 = 580 px square.
            return ConvertToBitmapImage(bitmap);
        }

        /// <summary>
        /// 带Logo的二维码生成
        /// </summary>
        public static BitmapImage GenerateWithLogo(
            string content,
            string logoPath,
            int pixelsPerModule = 20)
        {
            using var qrGenerator = new QRCodeGenerator();
            using var qrCodeData = qrGenerator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q);
            using var qrCode = new QRCode(qrCodeData);

            // GetGraphic draws the logo at 25 percent of the code's width with a border width of 1
            // and keeps the quiet zone. Q-level correction tolerates about a quarter of the
            // codewords being lost, which gives headroom for the covered centre.
            using var logoBitmap = new Bitmap(logoPath);
            // 生成带Logo的二维码
            using var bitmap = qrCode.GetGraphic(
                pixelsPerModule,
                System.Drawing.Color.Black,
                System.Drawing.Color.White,
                logoBitmap,
                25,
                1,
                true);

            return ConvertToBitmapImage(bitmap);
        }

        /// <summary>
        /// Bitmap转BitmapImage
        /// </summary>
        private static BitmapImage ConvertToBitmapImage(Bitmap bitmap)
        {
            using var memory = new MemoryStream();
            bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            // Save leaves the stream positioned at its end, so it must be rewound or the decoder
            // reads nothing.
            memory.Position = 0;

            var result = new BitmapImage();
            result.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the stream can be disposed when
            // this method returns; Freeze then makes the result read-only and usable across
            // threads.
            result.CacheOption = BitmapCacheOption.OnLoad;
            result.StreamSource = memory;
            result.EndInit();
            result.Freeze();

            return result;
        }

        //关闭
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer pressed, so the exception is
                // swallowed and the drag is skipped.
                this.DragMove();
            }
            catch { }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // 停止并释放计时器资源
            _orderTimer?.Stop();
            _orderTimer?.Dispose();
        }
    }
}
