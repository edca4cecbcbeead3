/*
 * Sends the trimmed account and the untrimmed password to the server. On success it stores the
 * returned token and the user as JSON in AppStorage, then replaces itself with MainWindow(true).
 * Later requests read that token from storage, and at startup App skips this window while a token
 * is stored.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Input;
using PRISAVIO.Control;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    /// <summary>
    /// 登录
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private async void BtLogin_Click(object sender, RoutedEventArgs e)
        {
            var username = TbAccount.Text.Trim();
            var password = PbPassword.Password;
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                OftenUtlis.ShowTips("请输入账号和密码");
                return;
            }

            LoadingOverlay.Show(LoadingGrid, "登录中...");
            try
            {
                var loginBean = await NetworkManager.PostAsync<LoginBean>("api/v1/user/login", new { username, password });
                LoadingOverlay.Hide();
                //储存登录凭证和用户信息
                AppStorage.Instance.Put("Token", loginBean.token);
                // Stored before MainWindow is built, so the new window and its controls can read
                // the user.
                AppStorage.Instance.Put("UserInfo", JsonConvert.SerializeObject(loginBean.user));

                MainWindow mainWindow = new(true);
                mainWindow.Show();
                // Shown and made the application's main window before this window closes.
                Application.Current.MainWindow = mainWindow;
                Close();
            }
            catch (ApiException ex)
            {
                LoadingOverlay.Hide();
                OftenUtlis.ShowTips(ex.Message);
            }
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
                // DragMove throws when the left button is no longer pressed, and the empty catch
                // lets that pass.
                this.DragMove();
            }
            catch { }
        }
    }
}
