/*
 * Small helpers shared by the windows: a modal tip box, brushes made from color strings, and
 * images loaded from files.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRISAVIO.WindowXaml;

namespace PRISAVIO.Utils
{
    /// <summary>
    /// 常用方法
    /// </summary>
    public static class OftenUtlis
    {
        /// <summary>
        /// 弹出提示框
        /// </summary>
        public static void ShowTips(string tips)
        {
            // ShowDialog blocks until the tip is dismissed, so callers hide LoadingOverlay first.
            new TipsWindow(tips, "确定").ShowDialog();
        }

        /// <summary>
        /// "#AARRGGBB" 或 "#RRGGBB" 转画刷
        /// </summary>
        public static Brush ColorToBrush(string color)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }

        /// <summary>
        /// 读取图片文件
        /// </summary>
        public static ImageSource GetImageSource(string path)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole file at EndInit, so the file is not held open afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path, UriKind.Absolute);
            image.EndInit();
            return image;
        }
    }
}
