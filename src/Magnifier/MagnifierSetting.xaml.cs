/*
 * Magnifier settings page for size and border color, backed by SettingData. Page_Loaded marks the
 * magnifier as the active tool, sizes and titles the host frame through the pen-setting handle,
 * loads the saved slider values, announces them, and colors the preview border. Each slider has
 * its own flag, so each ValueChanged handler acts only between its own mouse-down (or, for color,
 * mouse-move) and mouse-up. Both handlers write into SettingData immediately. Unloaded stores the
 * final values and calls RSToolXmlClass.RSXmlWrite.
 */
using WpfApp1;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static WpfApp1.Win32Api;

namespace Magnifier
{
    /// <summary>
    /// MagnifierSetting.xaml 的交互逻辑
    /// </summary>
    public partial class MagnifierSetting : Page, INotifyPropertyChanged
    {
        #region 数据成员
        /// <summary>
        /// 笔操作句柄
        /// </summary>
        public IQPenSetting m_setting = null;

        /// <summary>
        /// Holds the size slider value. It is loaded from SettingData.MagnifierSizeScale, saved
        /// back, and announced by name.
        /// </summary>
        public double iSizeSlider { get; set; }

        /// <summary>
        /// Holds the color position on the 0 to 1275 scale. It is loaded from and saved to
        /// SettingData.MagnifierColorValue.
        /// </summary>
        public double iColorSlider { get; set; }

        /// <summary>
        /// Gates SizeSlider_ValueChanged. Mouse-down sets it and mouse-up clears it.
        /// </summary>
        private bool bDownSilder = false;

        /// <summary>
        /// Gates ColorSlider_ValueChanged. Mouse-down or mouse-move over the color slider sets it,
        /// and mouse-up clears it.
        /// </summary>
        private bool bDownSilder2 = false;

        /// <summary>
        /// Black until Page_Loaded derives the color from the saved slider value.
        /// </summary>
        public Color m_color = Color.FromArgb(255, 0, 0, 0);

        #endregion

        #region 接口定义
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public MagnifierSetting()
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
            // The cast throws if o is not an IQPenSetting. Page_Loaded needs this handle to be set
            // first.
            this.m_setting = (IQPenSetting)(o);
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Marks the magnifier as the tool in use before the frame is sized and titled.
            SettingData.UsingTool = SwitchTool.Magnifier;
            m_setting.SetFrame(this.PageMagnifier.Width, this.PageMagnifier.Height);
            m_setting.SetPenSettingTitle(Application.Current.FindResource("Key3PressTip4").ToString());
            iSizeSlider = SettingData.MagnifierSizeScale;
            iColorSlider = SettingData.MagnifierColorValue;
            // The event is invoked without a null check, so a subscriber must be attached by the
            // time Loaded runs.
            PropertyChanged(this, new PropertyChangedEventArgs("iSizeSlider"));
            PropertyChanged(this, new PropertyChangedEventArgs("iColorSlider"));
            
            // m_color and the preview border both take the color for the saved slider value.
            m_color = SettingData.SilderValueToColor(SwitchTool.Magnifier, (int)iColorSlider);
            this.Border_tmp.BorderBrush = new SolidColorBrush(SettingData.SilderValueToColor(SwitchTool.Magnifier, (int)iColorSlider));
        }
        #endregion

        #region 滑块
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
            // Acts only while the size flag is set. The saved scale comes from iSizeSlider, not
            // from the slider's Value.
            if (bDownSilder)
            {
                //记录大小

                SettingData.MagnifierSizeScale = (int)iSizeSlider;
                PropertyChanged(this, new PropertyChangedEventArgs("iSizeSlider"));
            }
        }

        /// <summary>
        /// 按下颜色调整滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bDownSilder2 = true;
        }

        /// <summary>
        /// 松开颜色调整滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bDownSilder2 = false;
        }

        /// <summary>
        /// 拖动颜色调整滑块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Acts only while the color flag is set. Changes that arrive otherwise are ignored.
            if (bDownSilder2)
            {
                Slider slider = (Slider)sender;
                //通过滑块的值确定颜色
                if (slider.Value <= 255 && slider.Value > 0)
                {
                    // First band: red is 255 and green follows the value, so 200 gives
                    // (255,200,0).
                    m_color = Color.FromArgb(255, 255, (byte)slider.Value, 0);
                }
                else if (slider.Value <= 510 && slider.Value > 255)
                {
                    // Red drops as the value rises, so 400 gives red 255-145=110 with green 255.
                    m_color = Color.FromArgb(255, (byte)(255 - (slider.Value - 255)), 255, 0);
                }
                else if (slider.Value <= 765 && slider.Value > 510)
                {
                    // Blue climbs, so 700 gives (0,255,190).
                    m_color = Color.FromArgb(255, 0, 255, (byte)(slider.Value - 510));
                }
                else if (slider.Value <= 1020 && slider.Value > 765)
                {
                    // Green drops, so 900 gives green 255-135=120 with blue 255.
                    m_color = Color.FromArgb(255, 0, (byte)(255 - (slider.Value - 765)), 255);
                }
                else if (slider.Value < 1275 && slider.Value > 1020)
                {
                    // Red climbs again, so 1200 gives (180,0,255). Exactly 1275 falls to the white
                    // case.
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
                // The property is taken from slider.Value before it is saved, so the saved index
                // matches the color just computed.
                iColorSlider = slider.Value;
                this.Border_tmp.BorderBrush = new SolidColorBrush(m_color);
                //记录颜色
                SettingData.MagnifierColor = m_color;
                SettingData.MagnifierColorValue = (int)iColorSlider;
                // The change is announced after saving, so listeners see the value that was just
                // stored.
                PropertyChanged(this, new PropertyChangedEventArgs("iColorSlider"));
            }
        }
        #endregion
        /// <summary>
        /// 界面卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MagnifierPage_Unloaded(object sender, RoutedEventArgs e)
        {
            //关闭时将值记录，下次打开使用
            SettingData.MagnifierColor = m_color;
            SettingData.MagnifierColorValue = (int)iColorSlider;
            SettingData.MagnifierSizeScale = (int)iSizeSlider;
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
            // Any mouse move over the color slider sets the flag, so value changes apply even
            // without a mouse-down. Only mouse-up clears it.
            bDownSilder2 = true;
        }
    }
}
