/*
 * Picks the startup window: LoginWindow when no token is stored, otherwise MainWindow(false). Only
 * the token's presence is checked, not whether the server still accepts it.
 */
using System.Windows;
using PRISAVIO.Utils;
using PRISAVIO.WindowXaml;

namespace PRISAVIO
{
    /// <summary>
    /// 启动：已登录进入主窗口，否则进入登录窗口
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Window window = string.IsNullOrEmpty(AppStorage.Instance.Get("Token", ""))
                ? new LoginWindow()
                : new MainWindow(false);
            MainWindow = window;
            window.Show();
        }
    }
}
