/*
 * Shows an update notice whose button opens the download link with the shell's default handler.
 * When the update is forced, the close and cancel buttons are hidden, and opening the link also
 * shuts the application down.
 */
using System;
using System.Security.RightsManagement;
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    public partial class UpdateWindow : Window
    {

        private readonly string updateUrl;
        private readonly bool isForce;

        public UpdateWindow(string content, bool isForce, string url)
        {
            InitializeComponent();

            // A null url becomes empty, which makes Process.Start throw and the catch show the
            // failure tip.
            updateUrl = url ?? string.Empty;
            TbTips.Text = content;
            this.isForce = isForce;
            if (isForce)
            {
                BtClose.Visibility = Visibility.Collapsed;
                BtCancel.Visibility = Visibility.Collapsed;
            }
            else
            {
                BtClose.Visibility = Visibility.Visible;
                BtCancel.Visibility = Visibility.Visible;
            }
        }
        
        private void BtClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute set to true lets a URL open in the default browser instead of
                // being run as an executable.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = updateUrl,
                    UseShellExecute = true
                });
                // Shutdown follows only a successful launch; if Process.Start throws, the catch
                // shows the tip and the application keeps running.
                if (isForce)
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                OftenUtlis.ShowTips($"无法打开链接：{updateUrl}\n错误信息：{ex.Message}");
            }
        }
    }
}
