/*
 * Settings page that shows the current button assignments and hands clicks to the host settings
 * window. The host passes itself in through SetPenSettingHandle. When the page loads, it reports
 * its height and title to the host and fills its labels from SettingData through InitPage, which
 * uses the GetLabelKeyShow overloads to turn key functions and tools into localized resource
 * strings. Mouse enter and leave handlers give the key canvases and the mode button a hover color.
 * Clicking a key canvas asks the host to switch to that key's page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp1;

namespace Magnifier
{
    public partial class SettingPenMode : Page
    {
        /// <summary>
        /// This is set only by SetPenSettingHandle, and Page_Loaded and the click handlers use it
        /// directly, so the handle must be set before the page loads.
        /// </summary>
        IQPenSetting m_setting;
        /// <summary>
        /// InitPage overwrites this, and the Key3 hover handlers read it.
        /// </summary>
        public Win32Api.SwitchMode m_mode = Win32Api.SwitchMode.NewModeV2;
        public SettingPenMode()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualHeight is 0 until layout has run, which is why the height is reported from
            // Loaded rather than from the constructor.
            m_setting.SetFrameH(PageMode.ActualHeight);
            m_setting.SetPenSettingTitle(Application.Current.FindResource( "TitlePenSetting").ToString());
            // This is called with no argument, so every load resets m_mode to NewModeV2, whatever
            // an earlier InitPage call set.
            InitPage();
        }

        public void SetPenSettingHandle(object o)
        {
            m_setting = (IQPenSetting)o;
        }

        /// <summary>
        /// Only NewModeV2 has a branch. For any other mode, m_mode is still stored, but images and
        /// labels keep their current state.
        /// </summary>
        public void InitPage(Win32Api.SwitchMode mode = Win32Api.SwitchMode.NewModeV2)
        {
            m_mode = mode;
            if(m_mode == global::WpfApp1.Win32Api.SwitchMode.NewModeV2)
            {
                this.img_key1c.Visibility = Visibility.Visible;
                this.img_key3p.Visibility = Visibility.Visible;
                this.img_key1p.Visibility = Visibility.Hidden;
                // Labels are read from SettingData each time, so values changed elsewhere appear
                // after the next InitPage.
                this.LabKey2P.Content = GetLabelKeyShow(SettingData.Key2P);
                this.LabKey3P.Content = GetLabelKeyShow(SettingData.Key3P);
                this.LabKey4C.Content = GetLabelKeyShow(SettingData.Key4C);
                // Key4P is a Win32Api.SwitchTool, so this call binds to the SwitchTool overload
                // and its Key3PressTip texts; the three calls above bind to the
                // SwitchNewKeyFunction overload.
                this.LabKey4P.Content = GetLabelKeyShow(SettingData.Key4P);

            }
        }

        /// <summary>
        /// Each listed function maps to one localized text in application resources. A value with
        /// no case leaves str null, so the label shows nothing. FindResource throws if the resource
        /// key is absent.
        /// </summary>
        public string GetLabelKeyShow(Win32Api.SwitchNewKeyFunction fun)
        {
            string str = null;
            switch (fun)
            {
                case Win32Api.SwitchNewKeyFunction.None:
                    str = Application.Current.FindResource("KeyFun1").ToString();
                    break;
                case Win32Api.SwitchNewKeyFunction.Play:
                    str = Application.Current.FindResource("KeyFun2").ToString();
                    break;
                case Win32Api.SwitchNewKeyFunction.Pause:
                    str = Application.Current.FindResource("KeyFun3").ToString();
                    break;
                case Win32Api.SwitchNewKeyFunction.Black:
                    str = Application.Current.FindResource("KeyFun4").ToString();
                    break;
                case Win32Api.SwitchNewKeyFunction.CutScreen:
                    str = Application.Current.FindResource("KeyFun5").ToString();
                    break;

            }
            return str;
        }

        /// <summary>
        /// This does the same lookup for tools, but the default branch gives every value a text,
        /// with unlisted tools falling back to Key3PressTip5.
        /// </summary>
        public string GetLabelKeyShow(Win32Api.SwitchTool tool)
        {
            string str = null;
            switch (tool)
            {
                case Win32Api.SwitchTool.None:
                    str = Application.Current.FindResource("Key3PressTip1").ToString();
                    break;
                case Win32Api.SwitchTool.LightPen:
                    str = Application.Current.FindResource("Key3PressTip2").ToString();
                    break;
                case Win32Api.SwitchTool.SportLight:
                    str = Application.Current.FindResource("Key3PressTip3").ToString();
                    break;
                case Win32Api.SwitchTool.Magnifier:
                    str = Application.Current.FindResource("Key3PressTip4").ToString();
                    break;
                default:
                    str = Application.Current.FindResource("Key3PressTip5").ToString();
                    break;

            }
            return str;
        }

        private void Canvas_Key1_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Key1_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Key2_MouseEnter(object sender, MouseEventArgs e)
        {
            // Enter paints 68,68,68 and the matching leave handler paints 51,51,51, so each key
            // canvas switches between these two grays.
            var color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key2_MouseLeave(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key3_MouseEnter(object sender, MouseEventArgs e)
        {
            // The Key3 canvas highlights only in OldMode or NewModeV2; in any other mode its
            // background stays as it is.
            if(m_mode == Win32Api.SwitchMode.OldMode || m_mode == Win32Api.SwitchMode.NewModeV2)
            {
                var color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
                (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
            }

        }

        private void Canvas_Key3_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_mode == Win32Api.SwitchMode.OldMode || m_mode == Win32Api.SwitchMode.NewModeV2)
            {
                var color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
                (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
            }
        }

        private void Canvas_Key1C_MouseEnter(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key1C_MouseLeave(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key2C_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Key2C_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Key3C_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Key3C_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Key4C_MouseEnter(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key4C_MouseLeave(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key4_MouseEnter(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key4_MouseLeave(object sender, MouseEventArgs e)
        {
            var color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            (sender as Canvas).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key1C_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Click handlers only pass a Win32Api.SwitchKeyPage to the host. Key1C and Key4C open
            // the ...CPage entries, and the Key2, Key3 and Key4 canvases open the ...PPage
            // entries.
            m_setting.SwitchPage(Win32Api.SwitchKeyPage.Key1CPage);
        }

        private void Canvas_Key2C_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Canvas_Key3C_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Canvas_Key4C_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_setting.SwitchPage(Win32Api.SwitchKeyPage.Key4CPage);
        }

        private void Canvas_Key1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Canvas_Key2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_setting.SwitchPage(Win32Api.SwitchKeyPage.Key2PPage);
        }

        private void Canvas_Key3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_setting.SwitchPage(Win32Api.SwitchKeyPage.Key3PPage);
        }

        private void Canvas_Key4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_setting.SwitchPage(Win32Api.SwitchKeyPage.Key4PPage);
        }

        private void SwitchMode_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SwitchMode_MouseEnter(object sender, MouseEventArgs e)
        {
            // The template is looked up by name from the button. If it is not found, the hover
            // does nothing.
            System.Windows.Controls.ControlTemplate ct = SwitchMode.FindName("btn_SwitchMode") as System.Windows.Controls.ControlTemplate;
            if (ct != null)
            {
                // The border is resolved in the template instance applied to SwitchMode, so only
                // this button's border changes.
                Border fobj = ct.FindName("btnborder", SwitchMode) as Border;
                // Enter sets #FF7C7474 and SwitchMode_MouseLeave sets #FF685A5A, so the border
                // turns lighter while the pointer is over the button.
                fobj.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#FF7C7474")));
            }
        }

        private void SwitchMode_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.ControlTemplate ct = SwitchMode.FindName("btn_SwitchMode") as System.Windows.Controls.ControlTemplate;
            if (ct != null)
            {
                Border fobj = ct.FindName("btnborder", SwitchMode) as Border;
                fobj.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#FF685A5A")));
            }
        }
    }
}
