/*
 * Settings page for the spotlight tool, with one slider for spotlight size and one for background
 * transparency. On load it marks the spotlight as the active tool, sizes and titles the host
 * pen-setting frame, and pulls both slider values from SettingData. Slider changes are applied
 * only while a per-slider flag is set; mouse down or mouse move over that slider sets it, and
 * left-button release clears it. Each applied change updates SettingData and redraws the preview,
 * and unloading writes both values back and saves them to XML.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using WpfApp1;
using System.Xml.Serialization;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Magnifier
{
    /// <summary>
    /// SportlightSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SportLightSetting : Page, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Binding sources for the two sliders, raised through PropertyChanged whenever the code
        /// changes them.
        /// </summary>
        public double iSizeSlider { get; set; }
        public double iTranSlider { get; set; }
        /// <summary>
        /// Host frame interface; SetPenSettingHandle must supply it before Page_Loaded runs,
        /// because Loaded calls into it.
        /// </summary>
        public IQPenSetting m_setting;
        public int m_sportlightTransp = 1;
        public int m_size = 1;
        /// <summary>
        /// Flag that lets SizeSlider_ValueChanged apply a change; bDownSilder2 does the same for
        /// the transparency slider.
        /// </summary>
        bool bDownSilder = false;
        bool bDownSilder2 = false;

        /// <summary>
        /// Width, height and origin of the virtual desktop spanning all monitors, read once when
        /// the page is constructed.
        /// </summary>
        private int srcw = Win32Api.GetSystemMetrics(Win32Api.SM_CXVIRTUALSCREEN);
        private int srch = Win32Api.GetSystemMetrics(Win32Api.SM_CYVIRTUALSCREEN);
        private int ox = Win32Api.GetSystemMetrics(Win32Api.SM_XVIRTUALSCREEN);
        private int oy = Win32Api.GetSystemMetrics(Win32Api.SM_YVIRTUALSCREEN);
        /// <summary>
        /// Width and height of the primary screen.
        /// </summary>
        private int msrcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXSCREEN);
        private int msrch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYSCREEN);

        public SportLightSetting()
        {
            InitializeComponent();
        }
        public void SetPenSettingHandle(object o)
        {
            m_setting = (IQPenSetting)o;        
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the tool here makes opening this page switch the active tool to the
            // spotlight.
            SettingData.UsingTool = Win32Api.SwitchTool.SportLight;
            m_setting.SetFrame(this.PageSprotLight.Width, this.PageSprotLight.Height);
            m_setting.SetPenSettingTitle(Application.Current.FindResource("Key3PressTip3").ToString());

            iSizeSlider = SettingData.SportLightSizeScale;
            iTranSlider = SettingData.SportLightBkTran;
            // The properties were assigned directly, so the sliders only pick up the stored values
            // once these notifications are raised.
            PropertyChanged(this, new PropertyChangedEventArgs("iSizeSlider"));
            PropertyChanged(this, new PropertyChangedEventArgs("iTranSlider"));

            setImgShow();
        }

        private void TranSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Value changes that arrive while the flag is clear, such as the one caused by the
            // binding on load, are ignored and leave SettingData untouched.
            if(bDownSilder2)
            {
                m_sportlightTransp = (int)(((System.Windows.Controls.Slider)sender).Value);
                iTranSlider = (int)(((System.Windows.Controls.Slider)sender).Value);

                SettingData.SportLightBkTran = (int)iTranSlider;

                setImgShow();

                PropertyChanged(this, new PropertyChangedEventArgs("iTranSlider"));
            }          
        }

        private void SizeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(bDownSilder)
            {
                m_size = (int)(((System.Windows.Controls.Slider)sender).Value);
                iSizeSlider = (int)(((System.Windows.Controls.Slider)sender).Value);

                SettingData.SportLightSizeScale = (int)iSizeSlider;

                setImgShow();

                PropertyChanged(this, new PropertyChangedEventArgs("iSizeSlider"));
            }                      
        }

        /// <summary>
        /// Draws the preview. A rectangle the size of Border_bk, placed where Border_tmp sits in
        /// the page, is XOR-combined with an ellipse whose radii are half of Border_tmp's size.
        /// This leaves a dark frame with a clear hole; for example, a Border_tmp 100 wide gives a
        /// hole of radius 50.
        /// </summary>
        private void setImgShow()
        {
            System.Windows.Media.PathGeometry pg = null;
            System.Windows.Point relativePoint = Border_tmp.TranslatePoint(new System.Windows.Point(0, 0), this);
            Rect bkRect = new Rect();
            bkRect.X = relativePoint.X;
            bkRect.Y = relativePoint.Y;
            bkRect.Width = Border_bk.Width;
            bkRect.Height = Border_bk.Height;
            RectangleGeometry bkPos = new RectangleGeometry(bkRect);//背景区域
                                                                    // 组合两个形状获取中心透明圆形
            pg = Geometry.Combine(new EllipseGeometry(new System.Windows.Point(relativePoint.X + Border_bk.Width / 2, relativePoint.Y + Border_bk.Height / 2), Border_tmp.Width / 2, Border_tmp.Height / 2), bkPos, GeometryCombineMode.Xor, null);
            {
                // The transparency slider value becomes the alpha of the black fill, so a value of
                // 128 gives a half-opaque background.
                System.Windows.Media.Color bkcolor = System.Windows.Media.Color.FromArgb((byte)iTranSlider, 0, 0, 0);
                Border_bk.Background = new DrawingBrush(new GeometryDrawing(new SolidColorBrush(bkcolor), null, pg));
                {
                    // Alpha 1 out of 255 makes the circle's own brush almost fully see-through.
                    System.Windows.Media.Color mincolor = System.Windows.Media.Color.FromArgb(1, 0, 0, 0);
                    Border_tmp.Background = new SolidColorBrush(mincolor);
                }
            }
        }

        private void SizeSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bDownSilder = false;
        }

        private void TranSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bDownSilder2 = true;
        }

        private void TranSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bDownSilder2 = false;
        }

        private void SportlightPage_Unloaded(object sender, RoutedEventArgs e)
        {
            SettingData.SportLightSizeScale = (int)iSizeSlider;
            SettingData.SportLightBkTran = (int)iTranSlider;

            RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// Any mouse movement over the slider arms the flag, even with no button pressed, until the
        /// next left-button release.
        /// </summary>
        private void SizeSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            bDownSilder = true;
        }

        private void TranSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            bDownSilder2 = true;
        }

        private void SizeSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bDownSilder = true;
        }
    }
}
