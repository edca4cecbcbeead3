/*
 * Hosts the application's main shell: one of five content controls sits in ContentControl, and
 * five sidebar tabs show which one is active. The constructor sets the interview-type label, opens
 * view 1, subscribes to SimpleEventBus messages, then fetches the user profile in the background
 * and caches it as JSON in AppStorage. Bus messages can hide or re-show the window or switch
 * views, and the subscription is removed when the window closes. Logging out calls the server
 * first, clears the stored user info, then hands Application.Current.MainWindow to a new
 * LoginWindow before closing this one.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Input;
using PRISAVIO.Control;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Kept in a field so that the exact delegate instance passed to Subscribe is the one later
        /// passed to Unsubscribe in the Closed handler.
        /// </summary>
        private Action<EventMain> EventMainAction;
        private bool IsLogin;
        public MainWindow(bool IsLogin)
        {
            // Must run first, because SetMeetType and SetView write to named XAML elements such as
            // TbMeetType, ContentControl and the tab borders, which do not exist until the markup
            // is loaded.
            InitializeComponent();
            this.IsLogin = IsLogin;
            SetMeetType(UserUtils.GetMeetType());
            SetView(1);
            InitEvent();
            // GetUserInfo is async void, so the constructor does not wait for it; the window
            // appears before the profile request finishes.
            GetUserInfo();
        }
        /// <summary>
        /// 初始化广播
        /// </summary>
        private void InitEvent()
        {
            //监听跳转页面
            EventMainAction = (msg) =>
            {
                // Dispatcher.Invoke runs the body on the window's UI thread, so a message
                // published from any thread can safely touch controls; Invoke is synchronous, so
                // the publisher waits until the view change is done.
                Dispatcher.Invoke(() =>
                {
                    // Messages with IsSend false are ignored entirely.
                    if (msg.IsSend)
                    {
                        // MainType mapping: 0 hides the window, 1 opens settings (view 3), 2 opens
                        // recharge (view 4), 3 re-shows the window on view 1, and 4 re-shows it on
                        // recharge. Any other value does nothing.
                        if (msg.MainType == 0)
                        {
                            //隐藏主页面
                            this.Hide();
                        }
                        else if (msg.MainType == 1)
                        {
                            SetView(3);
                        }
                        else if (msg.MainType == 2)
                        {
                            SetView(4);
                        }
                        else if (msg.MainType == 3)
                        {
                            // After re-showing, Application.Current.MainWindow is pointed back at
                            // this window, so code that uses the application's main window targets
                            // it again.
                            this.Show();
                            SetView(1);
                            Application.Current.MainWindow = this;
                        }
                        else if (msg.MainType == 4)
                        {
                            this.Show();
                            SetView(4);
                            Application.Current.MainWindow = this;
                        }
                    }
                });
            };
            // Subscribing happens after EventMainAction is assigned, so the bus never receives a
            // null handler.
            SimpleEventBus.Subscribe(EventMainAction);

            // Without this, the bus would keep a reference to the handler, and through it the
            // window, after closing. A later message calling Show on the closed window would then
            // throw InvalidOperationException.
            Closed += (s, e) =>
            {
                // 必须在窗口关闭时移除事件
                SimpleEventBus.Unsubscribe(EventMainAction);
            };
        }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        private async void GetUserInfo()
        {
            // An ApiException leaves any previously cached UserInfo untouched, and the failure is
            // not shown to the user.
            try
            {
                // The response is deserialized as LoginBean, but only its user member is used.
                UserBean userBean = (await NetworkManager.GetAsync<LoginBean>("api/v1/user/info")).user;
                // A null user stores nothing, so the earlier cached value, if any, remains.
                if (userBean != null)
                {
                    // The profile is cached as a JSON string under the key "UserInfo" for other
                    // parts of the app to read back.
                    string json = JsonConvert.SerializeObject(userBean);
                    AppStorage.Instance.Put("UserInfo", json);
                }
            }
            catch (ApiException)
            {
            }
        }
        /// <summary>
        /// 设置面试类型提示
        /// </summary>
        /// <param name="type"></param>
        public void SetMeetType(int type)
        {
            // Type 1 shows the domestic label and 2 the foreign one. Every other value, including
            // 0 or negative numbers, falls through to the catch-all label.
            TbMeetType.Text = type switch
            {
                1 => "国内面试AI",
                2 => "国外面试AI",
                _ => "都可能涉及",
            };
        }

        /// <summary>
        /// ShowDialog is modal; this handler blocks until SelectMeetWindow closes. The window is
        /// passed in, and its SetMeetType and SetView are public.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            new SelectMeetWindow(this).ShowDialog();
        }
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only minimizes; the event subscription and the current view stay as they are.
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Close runs the Closing and Closed handlers first, which unsubscribes from the bus.
            // Environment.Exit(0) then ends the whole process, including any background threads,
            // with exit code 0.
            Close();
            Environment.Exit(0); // 强制退出所有线程
        }
        /// <summary>
        /// 拖动整个窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException if the left button is no longer pressed
            // when it runs. The empty catch turns any such failure into a no-op.
            try
            {
                DragMove();
            }
            catch
            {
            }
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Logout starts immediately on click, with no confirmation step.
            LogOutUser();
        }


        private void BdMeet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tab handlers map directly to SetView numbers: meet 1, mine 2, set 3, recharge 4,
            // version 5.
            SetView(1);
        }
        private void BdMine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetView(2);
        }
        private void BdSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetView(3);
        }
        private void BdRecharge_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetView(4);
        }
        private void BdVersion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetView(5);
        }
        /// <summary>
        /// 登出
        /// </summary>
        private async void LogOutUser()
        {
            // The overlay covers LoadingGrid during the request and is hidden again on both the
            // success path and the ApiException path.
            LoadingOverlay.Show(LoadingGrid, "登出中...");
            try
            {
                // Local user info is cleared only after the server logout returns. On an
                // ApiException the user stays signed in locally and sees e.Message as a tip.
                await NetworkManager.PostAsync<Object>("api/v1/user/logout", null);
                LoadingOverlay.Hide();
                UserUtils.ClearUserInfo();
                // The LoginWindow is shown and made Application.Current.MainWindow before Close.
                // That way, an open main window still exists when this one closes, and WPF's
                // close-based shutdown does not end the app.
                LoginWindow loginWindow = new();
                loginWindow.Show();
                Application.Current.MainWindow = loginWindow;
                Close();
            }
            catch (ApiException e)
            {
                LoadingOverlay.Hide();
                OftenUtlis.ShowTips(e.Message);
            }
        }
        /// <summary>
        /// 选择显示控件
        /// </summary>
        /// <param name="type"></param>
        public void SetView(int type)
        {
            // Every call creates a fresh control instance, even when the same tab is clicked
            // again, so the previous view's state is discarded. The selected tab gets a #19CFAE
            // background, white text and its *_true.png icon. The other four get a transparent
            // #00000000 background, #B3000000 text (black at alpha 0xB3, about 70% opacity) and
            // their *_false.png icon.
            switch (type)
            {
                // An unknown type changes nothing, so the current content and tab styling stay as
                // they were.
                default:
                    break;
                case 1:
                    // View 1: MeetControl; only the meet tab is highlighted.
                    ContentControl.Content = new MeetControl();
                    BdMeet.Background = OftenUtlis.ColorToBrush("#19CFAE");
                    // Icons are loaded from an Image folder under the application's base directory
                    // on disk, so those files must ship next to the executable.
                    IgMeet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_function_true.png");
                    TbMeet.Foreground = OftenUtlis.ColorToBrush("#FFFFFF");
                    BdMine.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMine.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_mine_false.png");
                    TbMine.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdSet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgSet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_set_false.png");
                    TbSet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdRecharge.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgRecharge.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_recharge_false.png");
                    TbRecharge.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdVersion.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgVersion.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_version_false.png");
                    TbVersion.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    break;
                case 2:
                    // View 2: MineControl; only the mine tab is highlighted.
                    ContentControl.Content = new MineControl();
                    BdMeet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMeet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_function_false.png");
                    TbMeet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdMine.Background = OftenUtlis.ColorToBrush("#19CFAE");
                    IgMine.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_mine_true.png");
                    TbMine.Foreground = OftenUtlis.ColorToBrush("#FFFFFF");
                    BdSet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgSet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_set_false.png");
                    TbSet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdRecharge.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgRecharge.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_recharge_false.png");
                    TbRecharge.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdVersion.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgVersion.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_version_false.png");
                    TbVersion.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    break;
                case 3:
                    // View 3: SetControl; only the set tab is highlighted. Bus message MainType 1
                    // also lands here.
                    ContentControl.Content = new SetControl();
                    BdMeet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMeet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_function_false.png");
                    TbMeet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdMine.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMine.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_mine_false.png");
                    TbMine.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdSet.Background = OftenUtlis.ColorToBrush("#19CFAE");
                    IgSet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_set_true.png");
                    TbSet.Foreground = OftenUtlis.ColorToBrush("#FFFFFF");
                    BdRecharge.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgRecharge.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_recharge_false.png");
                    TbRecharge.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdVersion.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgVersion.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_version_false.png");
                    TbVersion.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    break;
                case 4:
                    // View 4: RechargeControl; only the recharge tab is highlighted. Bus messages
                    // MainType 2 and 4 also land here.
                    ContentControl.Content = new RechargeControl();
                    BdMeet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMeet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_function_false.png");
                    TbMeet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdMine.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMine.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_mine_false.png");
                    TbMine.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdSet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgSet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_set_false.png");
                    TbSet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdRecharge.Background = OftenUtlis.ColorToBrush("#19CFAE");
                    IgRecharge.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_recharge_true.png");
                    TbRecharge.Foreground = OftenUtlis.ColorToBrush("#FFFFFF");
                    BdVersion.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgVersion.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_version_false.png");
                    TbVersion.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    break;
                case 5:
                    // View 5: VersionControl; only the version tab is highlighted.
                    ContentControl.Content = new VersionControl();
                    BdMeet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMeet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_function_false.png");
                    TbMeet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdMine.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgMine.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_mine_false.png");
                    TbMine.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdSet.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgSet.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_set_false.png");
                    TbSet.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdRecharge.Background = OftenUtlis.ColorToBrush("#00000000");
                    IgRecharge.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_recharge_false.png");
                    TbRecharge.Foreground = OftenUtlis.ColorToBrush("#B3000000");
                    BdVersion.Background = OftenUtlis.ColorToBrush("#19CFAE");
                    IgVersion.Source = OftenUtlis.GetImageSource(AppDomain.CurrentDomain.BaseDirectory + "/Image/main_version_true.png");
                    TbVersion.Foreground = OftenUtlis.ColorToBrush("#FFFFFF");
                    break;
            }
        }
    }
}
