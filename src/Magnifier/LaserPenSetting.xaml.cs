/*
 * Laser pen settings page for color and size, backed by SettingData. On Loaded it marks the laser
 * pen as the active tool, sizes and titles the host frame through the pen-setting handle, loads
 * the saved slider values, announces them through PropertyChanged, and derives the preview color.
 * The slider handlers act only while the shared bDownSilder flag is set, and they write their
 * results into SettingData as values change. Unloaded copies the final values back and calls
 * RSToolXmlClass.RSXmlWrite.
 */
using WpfApp1;
using static WpfApp1.Win32Api;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Magnifier
{
    /// <summary>
    /// LaserPenSetting.xaml 的交互逻辑
    /// </summary>
    public partial class LaserPenSetting : Page, INotifyPropertyChanged
    {
        #region 数据成员
        /// <summary>
        /// 笔操作句柄
        /// </summary>
        public IQPenSetting m_setting = null;

        /// <summary>
        /// Holds the saved size value. It is loaded from and written to
        /// SettingData.LaserPenSizeScale, and announced by name in Page_Loaded.
        /// </summary>
        public double m_iSizeSlider { get; set; }

        /// <summary>
        /// Holds the saved color position on the 0 to 1275 scale. It is loaded from and written to
        /// SettingData.LaserPenColorValue.
        /// </summary>
        public double m_iColorSlider { get; set; }

        /// <summary>
        /// This one flag is shared by the color and size sliders. Mouse-down sets it, and so does
        /// mouse-move over the color slider. Mouse-up on either slider clears it.
        /// </summary>
        private bool bDownSilder = false;

        /// <summary>
        /// 默认黑色
        /// </summary>
        public Color m_color = Color.FromArgb(255, 0, 0, 0);

        /// <summary>
        /// Takes the size slider's value directly while the flag is set.
        /// </summary>
        public int m_size;
        #endregion

        #region 接口定义
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public LaserPenSetting()
        {
            InitializeComponent();
        }

        #region 公共事件
        /// <summary>
        /// 设置笔属性
        /// </summary>
        /// <param name="o"></param>
        public void SetPenSettingHandle(object o)
        {
            // The cast throws if o is not an IQPenSetting. Page_Loaded calls m_setting, so this
            // must be set first.
            this.m_setting = (IQPenSetting)(o);
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Marks the laser pen as the tool in use before the frame is sized and titled.
            SettingData.UsingTool = SwitchTool.LightPen;
            m_setting.SetFrame(this.PageLaserPen.Width, this.PageLaserPen.Height);
            m_setting.SetPenSettingTitle(Application.Current.FindResource("Key3PressTip2").ToString());
            m_iSizeSlider = SettingData.LaserPenSizeScale;
            m_iColorSlider = SettingData.LaserPenColorValue;
            // The event is invoked without a null check, so a subscriber must be attached by the
            // time Loaded runs. The names passed must match the property names exactly.
            PropertyChanged(this, new PropertyChangedEventArgs("m_iSizeSlider"));
            PropertyChanged(this, new PropertyChangedEventArgs("m_iColorSlider"));
            //根据滑块的值得到颜色
            m_color = SettingData.SilderValueToColor(SwitchTool.LightPen, (int)m_iColorSlider);
            // The preview border shows the saved color before any drag happens.
            this.Border_tmppen.Background = new SolidColorBrush(m_color);
        }
        #endregion

        #region 滑块
        /// <summary>
        /// 按下滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bDownSilder = true;
        }

        /// <summary>
        /// 松开滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bDownSilder = false;
        }

        /// <summary>
        /// 拖动滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Value changes that arrive while the flag is clear are ignored.
            if (bDownSilder)
            {
                Slider slider = (Slider)sender;
                //通过滑块的值确定颜色
                if (slider.Value <= 255 && slider.Value > 0)
                {
                    // The 0 to 1275 range is split into five bands of 255 that move through the
                    // hues. In this first band red is 255 and green equals the value, so 100 gives
                    // (255,100,0).
                    m_color = Color.FromArgb(255, 255, (byte)slider.Value, 0);
                }
                else if (slider.Value <= 510 && slider.Value > 255)
                {
                    // Red falls as the value rises, so 300 gives red 255-45=210, green 255, blue
                    // 0.
                    m_color = Color.FromArgb(255, (byte)(255 - (slider.Value - 255)), 255, 0);
                }
                else if (slider.Value <= 765 && slider.Value > 510)
                {
                    // Blue rises from zero, so 600 gives (0,255,90).
                    m_color = Color.FromArgb(255, 0, 255, (byte)(slider.Value - 510));
                }
                else if (slider.Value <= 1020 && slider.Value > 765)
                {
                    // Green falls, so 1000 gives green 255-235=20 and blue 255.
                    m_color = Color.FromArgb(255, 0, (byte)(255 - (slider.Value - 765)), 255);
                }
                else if (slider.Value < 1275 && slider.Value > 1020)
                {
                    // Red rises again, so 1100 gives (80,0,255). A value of exactly 1275 is
                    // handled separately and gives white.
                    m_color = Color.FromArgb(255, (byte)(slider.Value - 1020), 0, 255);
                }
                else if (slider.Value == 1275)
                {
                    m_color = Color.FromArgb(255, 255, 255, 255);
                }
                else
                {
                    // Zero, negative values and anything above 1275 give black.
                    m_color = Color.FromArgb(255, 0, 0, 0);
                }
                this.Border_tmppen.Background = new SolidColorBrush(m_color);
                //记录颜色
                SettingData.LaserPenColor = m_color;
                // The saved index comes from m_iColorSlider, not from slider.Value.
                SettingData.LaserPenColorValue = (int)m_iColorSlider ;
            }
        }

        /// <summary>
        /// 按下大小滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizeSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bDownSilder = true;
        }

        /// <summary>
        /// 松开大小滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizeSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bDownSilder = false;
        }

        /// <summary>
        /// 拖动大小滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bDownSilder)
            {
                // m_size reads the slider directly, while the saved scale comes from
                // m_iSizeSlider.
                m_size = (int)((Slider)sender).Value;
                //记录大小
                SettingData.LaserPenSizeScale = (int)m_iSizeSlider;
            }
        }
        #endregion

        /// <summary>
        /// 界面卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LaserPenPage_Unloaded(object sender, RoutedEventArgs e)
        {
            //关闭时将值记录，下次打开使用
            SettingData.LaserPenColor = m_color;
            SettingData.LaserPenColorValue = (int)m_iColorSlider;
            SettingData.LaserPenSizeScale = (int)m_iSizeSlider;
            // This runs after the three values are assigned, so the write sees the final values.
            RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// 预览移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse move over the color slider sets the flag, so value changes take effect
            // even without a mouse-down. Only mouse-up clears it.
            bDownSilder = true;
        }
    }
}
