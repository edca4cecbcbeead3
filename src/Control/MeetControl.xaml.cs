/*
 * Shows the stored user's meet type and custom role. It redraws whenever "RefreshMeet" is
 * published on EventBus while the control is loaded. Unsubscribing on Unloaded keeps the bus from
 * calling a control that has left the tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRISAVIO.Model;
using PRISAVIO.Utils;

namespace PRISAVIO.Control
{
    /// <summary>
    /// 面试页：当前会场和自定义角色
    /// </summary>
    public partial class MeetControl : UserControl
    {
        public MeetControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
            EventBus.Subscribe("RefreshMeet", Refresh);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            EventBus.Unsubscribe("RefreshMeet", Refresh);
        }

        private void Refresh()
        {
            // Types 1 and 2 are domestic and overseas. Type 3, and 0 when no user is stored, both
            // fall through to all venues.
            TbMeetType.Text = "当前会场：" + UserUtils.GetMeetType() switch
            {
                1 => "国内会场",
                2 => "海外会场",
                _ => "全部会场",
            };
            var role = AppStorage.Instance.Get("SetRole", "");
            TbRole.Text = string.IsNullOrEmpty(role) ? "未设置" : role;
        }

        //跳转设置页
        private void TbSetRole_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // By EventMain's doc, MainType 1 is the settings page.
            SimpleEventBus.Publish(new EventMain { IsSend = true, MainType = 1 });
        }
    }
}
