/*
 * Edits a custom role text stored under "SetRole" in AppStorage: the box is filled from storage
 * when the window opens, and saving writes the text back and closes.
 */
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Input;
using PRISAVIO.Control;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    /// <summary>
    /// 自定义角色
    /// </summary>
    public partial class RoleSetWindow : Window
    {
        public RoleSetWindow()
        {
            InitializeComponent();
            InitView();
        }

        private void InitView()
        {
            TbContent.Text = AppStorage.Instance.Get("SetRole", "");
        }

        //关闭弹框
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var content = TbContent.Text;
            // Empty text leaves the window open and the stored value untouched; the text is not
            // trimmed, so whitespace alone is saved.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            AppStorage.Instance.Put<string>("SetRole", content);
            this.Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the button is already released, so the drag is skipped.
                this.DragMove();
            }
            catch { }
        }
    }
}
