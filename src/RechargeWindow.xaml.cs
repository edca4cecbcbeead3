/*
 * Loads the user's recharge records into a bound list and switches between that list and an
 * empty-state panel. The constructor makes the window its own DataContext so the XAML binds
 * RechargeBeans. It then starts the async load, which shows a loading overlay while the request
 * runs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRISAVIO.Control;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    /// <summary>
    /// 充值记录
    /// </summary>
    public partial class RechargeWindow : Window
    {
        public ObservableCollection<RechargeBean> RechargeBeans { get; } = new();

        public RechargeWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            GetRecharge();
        }

        private async void GetRecharge()
        {
            LoadingOverlay.Show(LoadingGrid, "获取中...");
            try
            {
                // Only the first page of up to 100 records is requested; any later records are
                // never shown.
                var records = await NetworkManager.GetAsync<RechargeRecord>("api/v1/order/page?page_num=1&page_size=100");
                LoadingOverlay.Hide();
                // A zero total and a missing data array both count as empty and show the no-data
                // panel.
                if (records != null && records.total > 0 && records.data != null)
                {
                    RechargeBeans.Clear();
                    foreach (var item in records.data)
                    {
                        RechargeBeans.Add(item);
                    }
                    LvRecord.Visibility = Visibility.Visible;
                    SpNoData.Visibility = Visibility.Collapsed;
                }
                else
                {
                    LvRecord.Visibility = Visibility.Collapsed;
                    SpNoData.Visibility = Visibility.Visible;
                }
            }
            catch (ApiException ex)
            {
                LoadingOverlay.Hide();
                // On an API failure neither panel's visibility is changed here, and the server's
                // message is shown as a tip.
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
                this.DragMove();
            }
            catch { }
        }
    }
}
