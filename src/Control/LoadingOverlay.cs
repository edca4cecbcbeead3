/*
 * Shows a dimmed Border with a message over a Grid while a request runs, then removes it. One
 * static field holds the overlay, so only one exists in the whole app, and Show first removes any
 * earlier one from whatever panel it was in.
 */
using System.Windows;
using System.Windows.Controls;
using PRISAVIO.Utils;

namespace PRISAVIO.Control
{
    /// <summary>
    /// 加载遮罩：盖住所在的 Grid 并显示提示文字
    /// </summary>
    public static class LoadingOverlay
    {
        private static Border overlay;

        public static void Show(Grid parent, string text)
        {
            Hide();
            overlay = new Border
            {
                Background = OftenUtlis.ColorToBrush("#66000000"),
                Child = new TextBlock
                {
                    Text = text,
                    FontSize = 14,
                    Foreground = OftenUtlis.ColorToBrush("#FFFFFF"),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            // It is added last, so it draws above the grid's earlier children.
            parent.Children.Add(overlay);
        }

        public static void Hide()
        {
            (overlay?.Parent as Panel)?.Children.Remove(overlay);
            overlay = null;
        }
    }
}
