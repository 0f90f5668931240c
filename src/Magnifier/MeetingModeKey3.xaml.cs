/*
 * Backs a settings page where the user picks which tools (magnifier, laser pen, spotlight) a pen
 * key should switch between, keeping three check flags in step with the on-screen check boxes.
 * InitTool loads the flags from a SwitchTool value and raises change notifications, because the
 * auto-properties do not raise them on their own. The check-box handlers keep the selection to one
 * tool and refresh the note text shown under the key. When the page unloads, the three flags are
 * folded back into one SwitchTool value, stored in SettingData and written out with
 * RSToolXmlClass.RSXmlWrite. SetPenSettingHandle must run before the page loads or any tool area
 * is pressed, since those handlers call m_setting without a check.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;//  INotifyPropertyChanged 需要

namespace Magnifier
{
    public partial class MeetingModeKey3 : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Host that sizes the frame, sets the title and switches pages; it stays null until
        /// SetPenSettingHandle is called.
        /// </summary>
        public  IQPenSetting m_setting;
        //使用场景
        public WpfApp1.Win32Api.SwitchTool m_tool = WpfApp1.Win32Api.SwitchTool.SportLight;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Plain auto-properties: each assignment is shown on screen only after a matching
        /// PropertyChanged is raised by hand.
        /// </summary>
        public bool bCheckMagnifier { set; get; }  //放大镜 是否选中
        public bool bCheckLaserPen { set; get; }   //激光笔 是否选中
        public bool bCheckSportLight { set; get; }   //聚光灯 是否选中

        public MeetingModeKey3()
        {
            InitializeComponent();
            
        }


        /// <summary>
        /// Expands a SwitchTool value into the three flags, one per tool it contains; for example
        /// LightPenAndSportLight sets laser pen and spotlight and clears the magnifier. An unlisted
        /// value falls to default and leaves the flags as they were.
        /// </summary>
        public void InitTool(WpfApp1.Win32Api.SwitchTool tool)
        {
            m_tool = tool;

            switch (m_tool)
            {
                case WpfApp1.Win32Api.SwitchTool.None:
                    {
                        bCheckMagnifier = false;
                        bCheckSportLight = false;
                        bCheckLaserPen = false;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.SportLight:
                    {
                        bCheckMagnifier = false;
                        bCheckSportLight = true;
                        bCheckLaserPen = false;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.Magnifier:
                    {
                        bCheckMagnifier = true;
                        bCheckSportLight = false;
                        bCheckLaserPen = false;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.LightPen:
                    {
                        bCheckMagnifier = false;
                        bCheckSportLight = false;
                        bCheckLaserPen = true;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.LightPenAndMagnifier:
                    {
                        bCheckMagnifier = true;
                        bCheckSportLight = false;
                        bCheckLaserPen = true;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.LightPenAndSportLight:
                    {
                        bCheckMagnifier = false;
                        bCheckSportLight = true;
                        bCheckLaserPen = true;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.SportLightAndMagnifier:
                    {
                        bCheckMagnifier = true;
                        bCheckSportLight = true;
                        bCheckLaserPen = false;
                    }
                    break;
                case WpfApp1.Win32Api.SwitchTool.All:
                    {
                        bCheckMagnifier = true;
                        bCheckSportLight = true;
                        bCheckLaserPen = true;
                    }
                    break;
                default:
                    break;
            }
            // All three names are raised because any of the three flags may have changed above.
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckSportLight"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckMagnifier"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckLaserPen"));

            // Passing a combination value here makes SetNote show the same note as None.
            SetNote(tool); //绑定按键事件
        }

        #region 按键开关

        /// <summary>
        /// Hover highlight: the key area turns a lighter gray (68,68,68) and MouseLeave puts back
        /// the darker gray (51,51,51); the Key2 and Key3 handlers below do the same.
        /// </summary>
        private void Canvas_Key1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            ((Canvas)sender).Background =  new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            ((Canvas)sender).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key2_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            ((Canvas)sender).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key2_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            ((Canvas)sender).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key3_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68);
            ((Canvas)sender).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Canvas_Key3_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(255, 51, 51, 51);
            ((Canvas)sender).Background = new System.Windows.Media.SolidColorBrush(color);
        }

        #endregion

        #region 界面交互

        /// <summary>
        /// Takes the host as object and casts it, so a host that does not implement IQPenSetting
        /// throws InvalidCastException here.
        /// </summary>
        public void SetPenSettingHandle(object o)
        {
            m_setting = (IQPenSetting)o;
        }


        /// <summary>
        /// Needs m_setting to be set already; it passes this page's height to the host and sets the
        /// title from the application's resources.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            m_setting.SetFrameH(PageKey3P.Height);
            m_setting.SetPenSettingTitle(Application.Current.FindResource("SetPressKey4").ToString());
        }

        /// <summary>
        /// Each of the eight flag combinations matches exactly one branch, so exactly one Key4P
        /// value is chosen before the settings are written. UsingTool is the tool made active at
        /// once: spotlight wins whenever it is selected, and magnifier wins over laser pen. For
        /// example laser pen plus magnifier gives Key4P LightPenAndMagnifier and UsingTool
        /// Magnifier.
        /// </summary>
        private void Meetingmode_Unloaded(object sender, RoutedEventArgs e)
        {
            if (bCheckLaserPen && bCheckSportLight && bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.All;
                // With every tool selected, the spotlight is the one that starts active.
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.SportLight;        //当前使用工具
            }
            if (bCheckLaserPen && !bCheckSportLight && !bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.LightPen;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.LightPen;        //当前使用工具
            }
            if (!bCheckLaserPen && bCheckSportLight && !bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.SportLight;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.SportLight;        //当前使用工具
            }
            if (!bCheckLaserPen && !bCheckSportLight && bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.Magnifier;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.Magnifier;        //当前使用工具
            }
            if (bCheckLaserPen && bCheckSportLight && !bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.LightPenAndSportLight;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.SportLight;        //当前使用工具
            }
            if (bCheckLaserPen && !bCheckSportLight && bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.LightPenAndMagnifier;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.Magnifier;        //当前使用工具
            }
            if (!bCheckLaserPen && bCheckSportLight && bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.SportLightAndMagnifier;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.SportLight;        //当前使用工具
            }

            // Nothing selected clears both the key mapping and the active tool.
            if (!bCheckLaserPen && !bCheckSportLight && !bCheckMagnifier)
            {
                SettingData.Key4P = WpfApp1.Win32Api.SwitchTool.None;
                SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.None;        //当前使用工具
            }
            
            // Saves to the XML settings file after SettingData is updated, so the new mapping is
            // what gets stored.
            RSToolXmlClass.RSXmlWrite();
        }


        /// <summary>
        /// Picks the note under the key from the application's resources: the tool selects a number
        /// and the key is "NotesFun" plus that number. For example Magnifier gives 11 and the key
        /// "NotesFun11"; None and any combination give "NotesFun1".
        /// </summary>
        private void SetNote(WpfApp1.Win32Api.SwitchTool tool)
        {
            int num = 1;

            switch (tool)
            {
                case WpfApp1.Win32Api.SwitchTool.None:
                    num = 1;
                    break;
                case WpfApp1.Win32Api.SwitchTool.SportLight:
                    num = 10;
                    break;
                case WpfApp1.Win32Api.SwitchTool.Magnifier:
                    num = 11;
                    break;
                case WpfApp1.Win32Api.SwitchTool.LightPen:
                    num = 9;
                    break;
                default://组合模式
                    num = 1;
                    break;
            }

            string sFuc = string.Format("NotesFun{0}", num);

            // The heading label always uses the same resource; only the function label changes
            // with the tool.
            LabName.Content = Application.Current.FindResource("NotesPressKey4").ToString();
            // FindResource throws if no resource has the built key, so a new case above needs a
            // matching NotesFun resource.
            LabNameFun.Content = Application.Current.FindResource(sFuc).ToString();

        }

        /// <summary>
        /// If the laser pen flag is set after the click, the other two are cleared so only one tool
        /// stays selected; clicking it off leaves no tool and shows the None note.
        /// </summary>
        private void CheckboxLaserpen_Click(object sender, RoutedEventArgs e)
        {
            if (bCheckLaserPen)
            {
                bCheckMagnifier = false;
                bCheckSportLight = false;
                SetNote(WpfApp1.Win32Api.SwitchTool.LightPen);
            }
            else
            {
                SetNote(WpfApp1.Win32Api.SwitchTool.None);
            }
            // Raised for all three flags because the other two may have been cleared above.
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckSportLight"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckMagnifier"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckLaserPen"));
        }

        /// <summary>
        /// Same rule as the laser pen box: setting the magnifier clears the laser pen and
        /// spotlight, and clearing it shows the None note.
        /// </summary>
        private void CheckboxMagnifier_Click(object sender, RoutedEventArgs e)
        {
            if (bCheckMagnifier)
            {
                bCheckLaserPen = false;
                bCheckSportLight = false;
                SetNote(WpfApp1.Win32Api.SwitchTool.Magnifier);
            }
            else
            {
                SetNote(WpfApp1.Win32Api.SwitchTool.None);
            }
            // All three names are raised again, since two of the flags may have been cleared.
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckSportLight"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckMagnifier"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckLaserPen"));
        }

        /// <summary>
        /// Same rule for the spotlight: setting it clears the other two, and clearing it shows the
        /// None note.
        /// </summary>
        private void CheckboxSportlight_Click(object sender, RoutedEventArgs e)
        {
            if (bCheckSportLight)
            {
                bCheckLaserPen = false;
                bCheckMagnifier = false;
                SetNote(WpfApp1.Win32Api.SwitchTool.SportLight);
            }
            else
            {
                SetNote(WpfApp1.Win32Api.SwitchTool.None);
            }
            // All three names are raised so every check box picks up the change.
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckSportLight"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckMagnifier"));
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckLaserPen"));
        }

        /// <summary>
        /// Opens the spotlight's own settings page only while the spotlight is selected; a click on
        /// an unselected tool does nothing.
        /// </summary>
        private void SportlightBtnArea_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bCheckSportLight)
            {
                m_setting.SwitchPage(WpfApp1.Win32Api.SwitchKeyPage.KeyPageSportlight);
            }
        }

        /// <summary>
        /// Touch version of the spotlight click; PreviewTouchDown fires before child elements see
        /// the touch.
        /// </summary>
        private void SportlightBtnArea_PreviewTouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (bCheckSportLight)
            {
                m_setting.SwitchPage(WpfApp1.Win32Api.SwitchKeyPage.KeyPageSportlight);
            }
        }

        /// <summary>
        /// Opens the magnifier settings page only while the magnifier flag is set.
        /// </summary>
        private void MagnifierBtnArea_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bCheckMagnifier)
            {
                m_setting.SwitchPage(WpfApp1.Win32Api.SwitchKeyPage.KeyPageMagnifier);
            }
        }

        /// <summary>
        /// Touch version of the magnifier area click, with the same check on the flag.
        /// </summary>
        private void MagnifierBtnArea_PreviewTouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (bCheckMagnifier)
            {
                m_setting.SwitchPage(WpfApp1.Win32Api.SwitchKeyPage.KeyPageMagnifier);
            }
        }

        /// <summary>
        /// Opens the laser pen settings page only while the laser pen flag is set.
        /// </summary>
        private void LaserpenBtnArea_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bCheckLaserPen)
            {
                m_setting.SwitchPage(WpfApp1.Win32Api.SwitchKeyPage.KeyPageLaserPen);
            }
        }

        /// <summary>
        /// Touch version of the laser pen area click, with the same check on the flag.
        /// </summary>
        private void LaserpenBtnArea_PreviewTouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (bCheckLaserPen)
            {
                m_setting.SwitchPage(WpfApp1.Win32Api.SwitchKeyPage.KeyPageLaserPen);
            }
        }
        #endregion
    }
}
