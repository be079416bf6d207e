using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    public class TextBlockToolTip
    {
        /// <summary>
        /// 自动Tooltip附加属性 值为true的时候，控件内容在宽度不够的时候自动用Tooltip显示全部值
        /// </summary>
        public static readonly DependencyProperty AutoTooltipProperty = DependencyProperty.RegisterAttached(
            "AutoTooltip", typeof(bool), typeof(TextBlockToolTip), new PropertyMetadata(false, OnAutoTooltipPropertyChanged));

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetAutoTooltip(DependencyObject obj)
        {

            return (bool)obj.GetValue(AutoTooltipProperty);
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetAutoTooltip(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoTooltipProperty, value);

        }
        /// <summary>
        /// Turning the property on sets ellipsis trimming and rechecks the tooltip on every resize;
        /// turning it off detaches the handler but keeps any tooltip already set.
        /// </summary>
        private static void OnAutoTooltipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;
            if (textBlock is null) return;

            if (e.NewValue.Equals(true))
            {
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                ComputeAutoTooltip(textBlock);
                // 监听TextBlock大小变化事件  或者也可以监听文本变化
                textBlock.SizeChanged += TextBlock_SizeChanged;
            }
            else
            {
                textBlock.SizeChanged -= TextBlock_SizeChanged;
            }
        }


        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            ComputeAutoTooltip(textBlock);
        }

        /// <summary>
        /// 计算是否需要显示Tooltip 
        /// </summary>
        /// <param name="textBlock"></param>
        private static void ComputeAutoTooltip(TextBlock textBlock)
        {
            // Exceptions are logged and swallowed, so a failing measurement leaves the tooltip
            // unchanged.
            try
            {
                //创建Text容器，目的在于可以更灵活地设置边框样式
                //当文本宽度需要截断时显示Tooltip
                if (CalculateIsTextTrimmed(textBlock))
                {
                    //创建ToolTip控件
                    ToolTip toolTip = new ToolTip();
                    //ToolTip背景设置为Transparent 
                    toolTip.Background = new SolidColorBrush(Colors.Transparent);
                    //边框线情况
                    toolTip.BorderThickness = new Thickness(0);
                    // A new tooltip is built on every size change while the text is trimmed.
                    toolTip.BorderBrush = null;
                    //在鼠标位置打开
                    toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                    //放置
                    toolTip.PlacementTarget = textBlock;
                    //Border容器
                    Border border = new Border();
                    //设置边框圆角，在wpf中虽然Border具有圆角属性，但是应用在tooltip中刚好是方角
                    border.CornerRadius = new System.Windows.CornerRadius(3);
                    border.Background = new SolidColorBrush(Colors.White);
                    border.BorderThickness = new Thickness(1);
                    border.BorderBrush = new SolidColorBrush(Color.FromRgb(100, 100, 100));

                    //将原有TextBlock样式复制到新建TextBlock中
                    TextBlock txt = new TextBlock();
                    txt.FontSize = textBlock.FontSize;
                    txt.Foreground = new SolidColorBrush(Color.FromRgb(80, 80, 80));
                    // The tooltip and GetLength both use Microsoft YaHei, which keeps the measured
                    // width consistent with what is shown.
                    txt.FontFamily = new FontFamily("Microsoft YaHei");
                    txt.Text = textBlock.Text;
                    txt.Margin = new Thickness(5);

                    //将文本放在Border容器中
                    border.Child = txt;
                    //将Border容器放在Tooltip中
                    toolTip.Content = border;

                    //应用Tooltip
                    ToolTipService.SetToolTip(textBlock, toolTip);

                }
                else
                {
                    // Removes the tooltip once the full text fits again.
                    ToolTipService.SetToolTip(textBlock, null);
                }
            }
            catch (Exception e)
            {
                LogHelper.Info("[自动tips] 异常："+e.ToString());
            }
        }

        /// <summary>
        /// 计算文本宽度是否需要大于显示宽度，即文本是否显示不全
        /// </summary>
        /// <param name="textBlock"></param>
        /// <returns>true时文本显示不全</returns>
        private static bool CalculateIsTextTrimmed(TextBlock textBlock)
        {
            // A block that has not been laid out yet (width 0) or has no text never counts as
            // trimmed.
            if (textBlock.ActualWidth == 0 || string.IsNullOrEmpty(textBlock.Text))
            {
                return false;
            }
            // A 1-unit tolerance avoids tooltips from rounding; e.g. a text 120.5 wide in a 120
            // block is not treated as trimmed.
            return (GetLength(textBlock.Text, textBlock.FontSize) - textBlock.ActualWidth) > 1;
        }

        /// <summary>
        /// 计算文本长度
        /// </summary>
        /// <param name="str">文本内容</param>
        /// <param name="fontSize">字体大小</param>
        /// <returns>文本长度</returns>
        public static double GetLength(string str, double fontSize = 14)
        {
            // The width is measured in Microsoft YaHei at the given size, not in the TextBlock's
            // own font, so other fonts can be measured wrongly.
            FormattedText formattedText =
            new FormattedText(str, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                    new Typeface("Microsoft YaHei"), fontSize, Brushes.Black);

            return formattedText.Width;
        }
    }
}
