/*
 * Collects a new name and hands it to the caller through OnRename only after it passes validation;
 * closing or cancelling never invokes the callback.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.Utils;

namespace PRISAVIO.WindowXaml
{
    public partial class RenameWindow : Window
    {
        // 定义一个委托事件
        public Action<string> OnRename { get; set; }

        public RenameWindow()
        {
            InitializeComponent();
        }

        //关闭弹框
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtSure_Click(object sender, RoutedEventArgs e)
        {
            // Surrounding spaces are trimmed first, so an all-space entry counts as empty and the
            // length is measured on the trimmed text.
            var content = TbContent.Text.Trim();
            if (string.IsNullOrEmpty(content))
            {
                OftenUtlis.ShowTips("请输入内容后再修改！");
                return;
            }

            if (content.Length > 20)
            {
                OftenUtlis.ShowTips("修改内容长度不能大于20");
                return;
            }

            //禁止的字符
            string forbiddenChars = @"[\/\\:\?""<>|]";

            // 检查文件名是否包含禁止的字符
            if (Regex.IsMatch(content, forbiddenChars))
            {
                OftenUtlis.ShowTips("重命名不能包含这些符号：/ \\ : ? \" < > |");
                return;
            }

            // 触发事件，将内容传出去
            OnRename?.Invoke(content);
            this.Close();
        }
    }
}
