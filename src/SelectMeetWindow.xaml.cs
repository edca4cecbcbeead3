/*
 * Lets the user choose one of three venue types and saves the choice. The constructor highlights
 * the type read from UserUtils, and each border click only changes the highlight and MeetType. The
 * confirm button sends the type to the server first. Only after that succeeds does it update the
 * cached "UserInfo", publish "RefreshMeet" and tell the main window before closing.
 */
using Newtonsoft.Json;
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
    /// 选择会场
    /// </summary>
    public partial class SelectMeetWindow : Window
    {
        private readonly MainWindow mainWindow;
        /// <summary>
        /// Defaults to 3, the all option, until the constructor overwrites it with the stored type.
        /// </summary>
        private int MeetType = 3;

        public SelectMeetWindow(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            SetMeetType(UserUtils.GetMeetType());
        }


        /// <summary>
        /// One border gets the 1-pixel highlight and its image, and the other two get a fully
        /// transparent brush, zero thickness and a collapsed image. An unknown type such as 0 or 5
        /// falls to the default branch and highlights the all option, while MeetType still keeps
        /// the raw value.
        /// </summary>
        private void SetMeetType(int type)
        {
            MeetType = type;
            switch (type)
            {
                case 1:
                    BdChina.BorderBrush = OftenUtlis.ColorToBrush("#19CFAE");
                    BdChina.BorderThickness = new Thickness(1);
                    IgChina.Visibility = Visibility.Visible;

                    BdAbroad.BorderBrush = OftenUtlis.ColorToBrush("#00000000");
                    BdAbroad.BorderThickness = new Thickness(0);
                    IgAbroad.Visibility = Visibility.Collapsed;

                    BdAll.BorderBrush = OftenUtlis.ColorToBrush("#00000000");
                    BdAll.BorderThickness = new Thickness(0);
                    IgAll.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    BdAbroad.BorderBrush = OftenUtlis.ColorToBrush("#19CFAE");
                    BdAbroad.BorderThickness = new Thickness(1);
                    IgAbroad.Visibility = Visibility.Visible;

                    BdChina.BorderBrush = OftenUtlis.ColorToBrush("#00000000");
                    BdChina.BorderThickness = new Thickness(0);
                    IgChina.Visibility = Visibility.Collapsed;

                    BdAll.BorderBrush = OftenUtlis.ColorToBrush("#00000000");
                    BdAll.BorderThickness = new Thickness(0);
                    IgAll.Visibility = Visibility.Collapsed;
                    break;
                default:
                    BdAll.BorderBrush = OftenUtlis.ColorToBrush("#19CFAE");
                    BdAll.BorderThickness = new Thickness(1);
                    IgAll.Visibility = Visibility.Visible;

                    BdChina.BorderBrush = OftenUtlis.ColorToBrush("#00000000");
                    BdChina.BorderThickness = new Thickness(0);
                    IgChina.Visibility = Visibility.Collapsed;

                    BdAbroad.BorderBrush = OftenUtlis.ColorToBrush("#00000000");
                    BdAbroad.BorderThickness = new Thickness(0);
                    IgAbroad.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void BdChina_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetMeetType(1);
        }

        private void BdAbroad_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetMeetType(2);
        }
        private void BdAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetMeetType(3);
        }

        //关闭弹框
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //切换会场
        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            LoadingOverlay.Show(LoadingGrid, "切换中...");
            try
            {
                //更新会场
                await NetworkManager.PutAsync<object>($"api/v1/user/change_user_type" + $"/{MeetType}", null);
                LoadingOverlay.Hide();

                //更新本地用户信息
                var userBean = UserUtils.GetUserInfo();
                if (userBean != null)
                {
                    userBean.type = MeetType;
                }
                var userJson = JsonConvert.SerializeObject(userBean);
                AppStorage.Instance.Put("UserInfo", userJson);
                // Subscribers are notified before the main window is updated and the dialog
                // closes.
                EventBus.Publish("RefreshMeet");

                //通知主窗口
                mainWindow.SetMeetType(MeetType);

                this.Close();
            }
            catch (ApiException ex)
            {
                // A failed request leaves the cached profile and the main window on the old type,
                // and the dialog stays open for another try.
                LoadingOverlay.Hide();
                OftenUtlis.ShowTips(ex.Message);
            }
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
