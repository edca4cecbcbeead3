/*
 * Shows the stored user's account, nickname and balance, and starts renaming, the recharge history
 * and the recharge page. Renaming goes through RenameWindow, whose OnRename callback sends the
 * nickname to the server. On success the callback writes the nickname into the stored UserInfo, so
 * InitView redraws from storage without fetching the user again.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.Model;
using PRISAVIO.Network;
using PRISAVIO.Utils;
using PRISAVIO.WindowXaml;

namespace PRISAVIO.Control
{
    /// <summary>
    /// 个人中心：账号、昵称、余额
    /// </summary>
    public partial class MineControl : UserControl
    {
        public MineControl()
        {
            InitializeComponent();
            InitView();
        }

        private void InitView()
        {
            var userBean = UserUtils.GetUserInfo();
            TbUsername.Text = "账号：" + userBean?.username;
            TbNickname.Text = "昵称：" + userBean?.nickname;
            // With no stored user, the account and nickname show only their labels and the balance
            // shows 0.
            TbBalance.Text = "余额：" + (userBean?.balance ?? 0);
        }

        //修改昵称
        private void BtRename_Click(object sender, RoutedEventArgs e)
        {
            var renameWindow = new RenameWindow();
            renameWindow.OnRename = Rename;
            renameWindow.ShowDialog();
        }

        private async void Rename(string nickname)
        {
            LoadingOverlay.Show(LoadingGrid, "修改中...");
            try
            {
                await NetworkManager.PutAsync<object>("api/v1/user/nickname", new { nickname });
                LoadingOverlay.Hide();
                var userBean = UserUtils.GetUserInfo();
                if (userBean != null)
                {
                    userBean.nickname = nickname;
                    AppStorage.Instance.Put("UserInfo", JsonConvert.SerializeObject(userBean));
                }
                InitView();
            }
            catch (ApiException ex)
            {
                // The overlay is hidden first, because ShowTips blocks in a modal dialog until the
                // user dismisses it.
                LoadingOverlay.Hide();
                OftenUtlis.ShowTips(ex.Message);
            }
        }

        //充值记录
        private void BtRecord_Click(object sender, RoutedEventArgs e)
        {
            new RechargeWindow().ShowDialog();
        }

        //跳转充值页
        private void BtRecharge_Click(object sender, RoutedEventArgs e)
        {
            // By EventMain's doc, MainType 2 is the recharge page.
            SimpleEventBus.Publish(new EventMain { IsSend = true, MainType = 2 });
        }
    }
}
