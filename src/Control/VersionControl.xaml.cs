/*
 * Shows the running assembly's version and asks the server for the latest one. UpdateWindow opens
 * with the notes, force flag and url only when the server's version is strictly newer.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;
using PRISAVIO.WindowXaml;

namespace PRISAVIO.Control
{
    /// <summary>
    /// 版本页
    /// </summary>
    public partial class VersionControl : UserControl
    {
        private readonly Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

        public VersionControl()
        {
            InitializeComponent();
            TbVersion.Text = "当前版本：" + currentVersion.ToString(3);
        }

        //检查更新
        private async void BtCheck_Click(object sender, RoutedEventArgs e)
        {
            LoadingOverlay.Show(LoadingGrid, "检查中...");
            try
            {
                var versionBean = await NetworkManager.GetAsync<VersionBean>("api/v1/version");
                LoadingOverlay.Hide();
                if (Version.TryParse(versionBean?.version, out var latest) && latest > currentVersion)
                {
                    new UpdateWindow(versionBean.content, versionBean.is_force, versionBean.url).ShowDialog();
                }
                else
                {
                    OftenUtlis.ShowTips("当前已是最新版本");
                }
            }
            catch (ApiException ex)
            {
                LoadingOverlay.Hide();
                OftenUtlis.ShowTips(ex.Message);
            }
        }
    }
}
