/*
 * Settings page whose only handler opens RoleSetWindow as a modal dialog.
 */
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.WindowXaml;

namespace PRISAVIO.Control
{
    /// <summary>
    /// 设置页
    /// </summary>
    public partial class SetControl : UserControl
    {
        public SetControl()
        {
            InitializeComponent();
        }

        //自定义角色
        private void BtRole_Click(object sender, RoutedEventArgs e)
        {
            new RoleSetWindow().ShowDialog();
        }
    }
}
