/*
 * Runs an always-on-top settings window whose content area is a Frame, frameSetting, that pages
 * are navigated into. Loading the window puts the pen-mode page into the frame as the first page
 * and then hides the window. SwitchPage pushes key, spotlight, magnifier or laser sub-pages onto
 * the frame's journal, and the back, close, set, help and hide images in the title bar move
 * through that journal or hide the window. The close and hide handlers, and the touch versions of
 * these handlers, clear SettingData.bRunIQTouchNaviation and read Owner, so an owner window must
 * be set before they run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfApp1;

namespace Magnifier
{
    /// <summary>
    /// IQPenSetting.xaml 的交互逻辑
    /// </summary>
    public partial class IQPenSetting : Window
    {
        #region 变量

        /// <summary>
        /// First-level page, created in Window_Loaded and null until then; it sits at the bottom of
        /// the frame journal, so close returns to it.
        /// </summary>
        public SettingPenMode pagePenMode = null;
        #endregion
        public IQPenSetting()
        {
            InitializeComponent();
             // Topmost keeps the settings window above normal windows.
             this.Topmost = true;
        }
        /// <summary>
        /// 设置主页面的高，子页面根据内容变化，需要改主窗口的高。宽度不可改变
        /// </summary>
        /// <param name="h">高</param>
        public void SetFrameH(double h)
        {
            // The window is always 90 units taller than the frame, e.g. h = 400 gives a window
            // height of 490; the width is left as it is.
            frameSetting.Height = h;
            this.Height = h + 90;
        }

        /// <summary>
        /// 设置主页面的高和宽
        /// </summary>
        /// <param name="w">主页面的宽</param>
        /// <param name="h">主页面的高</param>
        public void SetFrame(double w, double h)
        {
            this.frameSetting.Width = w;
            this.frameSetting.Height = h;
            // Only the height gets the 90 extra; the window width equals the frame width.
            this.Width = w;
            this.Height = h + 90;            
        }

        /// <summary>
        /// 设置标题栏上的标题
        /// </summary>
        /// <param name="s">在标题栏上需要显示的文本</param>
        public void SetPenSettingTitle(string s)
        {
        }

        /// <summary>
        /// 如果可以后退则显示后退，否则显示其他按键。
        /// </summary>
        private void ShowGoBack()
        {
            // Uses the frame journal rather than the current page type, so the result stays right
            // however many pages deep the user is.
            if(this.frameSetting.CanGoBack)//如果可以后退，显示返回按键
            {
                this.image_back.Visibility = Visibility.Visible;
            }
            else //如果不可以后退，不显示返回按键
            {
                // When the frame is on its first page, all four title-bar images are shown again,
                // including image_set, which the set handlers hide.
                this.image_back.Visibility = Visibility.Hidden;
                this.image_close.Visibility = Visibility.Visible;
                this.image_set.Visibility = Visibility.Visible;
                this.image_help.Visibility = Visibility.Visible;
                this.image_hide.Visibility = Visibility.Visible;
            }
        }
                
        /// <summary>
        /// 返回按键点击后，回到上一界面
        /// </summary>
        private void canvas_back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            if(this.frameSetting.CanGoBack)//如果可以后退，返回上一界面
            {
                // The settings write runs after every real step back, but not when the journal is
                // already empty.
                this.frameSetting.GoBack();
                RSToolXmlClass.RSXmlWrite();
            }
            // ShowGoBack runs even when nothing was popped, to resync the button images with the
            // journal.
            ShowGoBack();
        }

        /// <summary>
        /// 窗口加载完成后，此方法主要用于显示一级界面画笔设置
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: the mode is set, then the owning window handle, and only then is the
            // page navigated into the frame.
            this.pagePenMode = new SettingPenMode();
            //win10多度合一模式
            this.pagePenMode.InitPage(Win32Api.SwitchMode.NewModeV2);
            this.pagePenMode.SetPenSettingHandle(this);
            this.frameSetting.Navigate(this.pagePenMode);
            ShowGoBack();
            // The window is hidden right after the first page is placed in the frame.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 显示子界面的时候进入此方法
        /// </summary>
        /// <param name="ikey">子界面的编号</param>
        public void SwitchPage(Win32Api.SwitchKeyPage ikey)
        {
            // Each case builds a new page instance, so a page's values come from its Init call and
            // not from an earlier visit. Navigating pushes the current page onto the journal.
            switch(ikey)
            {
                case Win32Api.SwitchKeyPage.Key1CPage://按键1单击
                    SetPenSettingTitle(Application.Current.FindResource("SetClickKey1").ToString());
                    // Here the window handle is passed before InitPenSet runs.
                    PaintSetting page1 = new PaintSetting();
                    page1.SetPenSettingHandle(this);
                    page1.InitPenSet();
                    this.frameSetting.Navigate(page1);
                    break;
                case Win32Api.SwitchKeyPage.Key1PPage://按键1长按
                    SetPenSettingTitle(Application.Current.FindResource("SetPressKey1").ToString());
                    break;
                case Win32Api.SwitchKeyPage.Key2CPage://按键2单击
                    SetPenSettingTitle(Application.Current.FindResource("SetClickKey2").ToString());
                    // InitKey chooses which key and action this KeySettingNew instance edits; the
                    // same page class serves keys 2 to 4.
                    KeySettingNew page3 = new KeySettingNew();
                    page3.InitKey(Win32Api.SwitchKey.Key2C);
                    page3.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page3);
                    break;
                case Win32Api.SwitchKeyPage.Key2PPage://按键2长按
                    SetPenSettingTitle(Application.Current.FindResource("SetPressKey2").ToString());
                    KeySettingNew page4 = new KeySettingNew();
                    page4.InitKey(Win32Api.SwitchKey.Key2P);
                    page4.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page4);
                    break;
                case Win32Api.SwitchKeyPage.Key3CPage://按键3单击
                    SetPenSettingTitle(Application.Current.FindResource("SetClickKey3").ToString());
                    KeySettingNew page5 = new KeySettingNew();
                    page5.InitKey(Win32Api.SwitchKey.Key3C);
                    page5.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page5);
                    break;
                case Win32Api.SwitchKeyPage.Key3PPage://按键3长按
                    SetPenSettingTitle(Application.Current.FindResource("SetPressKey3").ToString());
                    KeySettingNew page6 = new KeySettingNew();
                    page6.InitKey(Win32Api.SwitchKey.Key3P);
                    page6.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page6);
                    break;
                case Win32Api.SwitchKeyPage.Key4CPage://按键4单击
                    SetPenSettingTitle(Application.Current.FindResource("SetClickKey4").ToString());
                    KeySettingNew page7 = new KeySettingNew();
                    page7.InitKey(Win32Api.SwitchKey.Key4C);
                    page7.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page7);
                    break;
                case Win32Api.SwitchKeyPage.Key4PPage://按键4长按
                    // This page is set up by InitTool with SettingData.Key4P, not by a SwitchKey
                    // value.
                    MeetingModeKey3 page8 = new MeetingModeKey3();
                    page8.InitTool(SettingData.Key4P);
                    page8.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page8);
                    break;
                case Win32Api.SwitchKeyPage.KeyPageSportlight://KeyPageSportlight
                    SportLightSetting page9 = new SportLightSetting();
                    page9.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page9);
                    break;
                case Win32Api.SwitchKeyPage.KeyPageMagnifier://KeyPageMagnifier
                    MagnifierSetting page10 = new MagnifierSetting();
                    page10.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page10);
                    break;
                case Win32Api.SwitchKeyPage.KeyPageLaserPen://KeyPageLaserPen
                    LaserPenSetting page11 = new LaserPenSetting();
                    page11.SetPenSettingHandle(this);
                    this.frameSetting.Navigate(page11);
                    break;
                default:
                    break;
            }

            // The back image is shown after every case, including default, without checking
            // CanGoBack.
            this.image_back.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 关闭dialog窗口
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the close image, this leaves the frame on its current page and makes no
            // settings write.
            this.Visibility = Visibility.Hidden;
            this.ShowInTaskbar = false;
            // Owner is dereferenced without a null check.
            this.Owner.ShowInTaskbar = false;
            SettingData.bRunIQTouchNaviation = false;
        }


        #region 按键事件

        private void Image_close_MouseEnter(object sender, MouseEventArgs e)
        {
            // Every hover enter or leave loads a new BitmapImage from a pack URI into the
            // application's Image folder; the _n file is the image for the state without hover.
            this.image_close.Source = new BitmapImage(new Uri("pack://application:,,,/Image/close.png")); 
        }
        private void Image_close_MouseLeave(object sender, MouseEventArgs e)
        {
            this.image_close.Source = new BitmapImage(new Uri("pack://application:,,,/Image/close_n.png")); 
        }
        private void Image_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Steps for close: hide the window, restore the set image, clear the flag, unwind the
            // journal, resync the buttons, then write the settings.
            this.Visibility = Visibility.Hidden;
            this.image_set.Visibility = Visibility.Visible;
            this.ShowInTaskbar = false;
            this.Owner.ShowInTaskbar = false;
            SettingData.bRunIQTouchNaviation = false;
            //返回第一页参数设置界面
            while (this.frameSetting.CanGoBack)
            {
                // Pops one entry per pass until the journal is empty. For example, pen page → key
                // page → About page takes two passes.
                this.frameSetting.GoBack();
            }            
            ShowGoBack();
            RSToolXmlClass.RSXmlWrite();
        }
        public void ShowThis()
        {
            // FindResource throws if "showMe" is missing, and the cast throws if the resource is
            // not a Storyboard.
            Storyboard sb = (Storyboard)this.FindResource("showMe");
            sb.Begin(this);
        }
        public void HideThis()
        {
            // Same lookup rules as ShowThis, with the "hideMe" resource.
            Storyboard sb = (Storyboard)this.FindResource("hideMe");
            sb.Begin(this);
        }
        private void Image_set_MouseEnter(object sender, MouseEventArgs e)
        {
            this.image_set.Source = new BitmapImage(new Uri("pack://application:,,,/Image/set.png")); 
        }
        private void Image_set_MouseLeave(object sender, MouseEventArgs e)
        {
            this.image_set.Source = new BitmapImage(new Uri("pack://application:,,,/Image/set_n.png")); 
        }
        private void Image_set_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // AboutSetting gets no window handle. Hiding image_set stops a second About page from
            // being pushed, and ShowGoBack shows it again once the journal is empty.
            AboutSetting page13 = new AboutSetting();
            this.frameSetting.Navigate(page13);
            this.image_back.Visibility = Visibility.Visible;
            this.image_set.Visibility = Visibility.Hidden;
        }
        private void Image_help_MouseEnter(object sender, MouseEventArgs e)
        {
            this.image_help.Source = new BitmapImage(new Uri("pack://application:,,,/Image/help.png")); 
        }
        private void Image_help_MouseLeave(object sender, MouseEventArgs e)
        {
            this.image_help.Source = new BitmapImage(new Uri("pack://application:,,,/Image/help_n.png")); 
        }
        private void Image_help_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This flag makes ShellExecuteEx return a process handle in hProcess, which is closed
            // straight after the launch.
            uint SEE_MASK_NOCLOSEPROCESS = 0x00000040;
            // The flag is set before the launch and is cleared again by the close and hide
            // handlers.
            SettingData.bRunIQTouchNaviation = true;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            // The executable is looked up in the application's base directory.
            path += "\\IQPenNavigation.exe";

            Win32Api.Shellexecuteinfo info;
            info = new Win32Api.Shellexecuteinfo();

            // cbSize has to hold the marshalled size of the struct for ShellExecuteEx to accept
            // it.
            info.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(info);
            info.lpVerb = "open";
            info.lpFile = path;
            // 5 is the Win32 SW_SHOW value.
            info.nShow = 5;
            info.fMask = SEE_MASK_NOCLOSEPROCESS;
            Win32Api.ShellExecuteEx(ref info); 
            Win32Api.CloseHandle(info.hProcess);
        }
        private void Image_hide_MouseEnter(object sender, MouseEventArgs e)
        {
            this.image_hide.Source = new BitmapImage(new Uri("pack://application:,,,/Image/hide.png")); 
        }
        private void Image_hide_MouseLeave(object sender, MouseEventArgs e)
        {
            this.image_hide.Source = new BitmapImage(new Uri("pack://application:,,,/Image/hide_n.png")); 
        }
        private void Image_hide_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hide keeps the current page in the frame, unlike close, but it still writes the
            // settings.
            this.Visibility = Visibility.Hidden;
            this.ShowInTaskbar = false;
            this.Owner.ShowInTaskbar = false;
            SettingData.bRunIQTouchNaviation = false;
            RSToolXmlClass.RSXmlWrite();
        }
        #endregion
        private void SP_Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left mouse button is not down, which can happen on
                // touch input; the empty catch ignores that.
                this.DragMove();
            }
            catch
            {
            }
        }
        private void image_close_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Touch version of the close handler. image_set is made visible after the unwinding
            // here, which gives the same result as the mouse order.
            this.Visibility = Visibility.Hidden;
            this.ShowInTaskbar = false;
            this.Owner.ShowInTaskbar = false;
            SettingData.bRunIQTouchNaviation = false;
            //返回第一页参数设置界面
            while (this.frameSetting.CanGoBack)
            {
                this.frameSetting.GoBack();
            }
            this.image_set.Visibility = Visibility.Visible;
            ShowGoBack();
            RSToolXmlClass.RSXmlWrite();
        }

        private void image_hide_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Touch version of the hide handler, with the same steps and the same settings write.
            this.Visibility = Visibility.Hidden;
            this.ShowInTaskbar = false;
            this.Owner.ShowInTaskbar = false;
            SettingData.bRunIQTouchNaviation = false;
            RSToolXmlClass.RSXmlWrite();
        }
       

        private void image_help_PreviewTouchDown(object sender, TouchEventArgs e)
        {
        }

        private void image_set_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Touch version of the set handler; it also pushes a new AboutSetting page.
            AboutSetting page13 = new AboutSetting();
            this.frameSetting.Navigate(page13);
            this.image_back.Visibility = Visibility.Visible;
            this.image_set.Visibility = Visibility.Hidden;
        }

        private void canvas_back_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            //触屏点击返回按键，回到上一界面
            if (this.frameSetting.CanGoBack)//如果可以后退，返回上一界面
            {
                // Touch version of the back handler: pop one page if possible, write the settings,
                // then resync the buttons.
                this.frameSetting.GoBack();
                RSToolXmlClass.RSXmlWrite();
            }
            ShowGoBack();          
        }
    }
}
