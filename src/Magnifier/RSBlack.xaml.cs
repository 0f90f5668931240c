/*
 * Shows a topmost window over the primary monitor with one lock image at the bottom centre.
 * Hovering swaps the image between two application resources, and clicking asks the MainWindow to
 * run RSUseToolBlack. The native handle is captured in SourceInitialized before Loaded uses it to
 * pin and size the window. MainWindowHandle must be called before the image is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WpfApp1;
using System.Windows.Interop;

namespace Magnifier
{
    /// <summary>
    /// RSBlack.xaml 的交互逻辑
    /// </summary>
    public partial class RSBlack : Window
    {
        /// <summary>
        /// Read once at construction. The window covers the primary monitor, whose top-left is
        /// always (0, 0).
        /// </summary>
        int srcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXSCREEN);
        int srch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYSCREEN);
        int msrcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXFULLSCREEN);
        int msrch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYFULLSCREEN);

        IntPtr m_hWnd;
        /// <summary>
        /// Null until MainWindowHandle is called; Image_MouseLeftButtonDown calls through it.
        /// </summary>
        MainWindow m_main;

        public RSBlack()
        {
            InitializeComponent();

            this.SourceInitialized += RSBlack_SourceInitialized;
        }

        public void MainWindowHandle(Object o)
        {
            m_main = (MainWindow)o;
        }

        private void RSBlack_SourceInitialized(object sender, EventArgs e)
        {
            m_hWnd = new WindowInteropHelper(this).Handle;
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Each time the pointer enters, a new BitmapImage is loaded from an image packed into
            // the application.
            BitmapImage bimage = new BitmapImage(new Uri("pack://application:,,,/Image/icon-lock-hover@1080p.png"));
            img_black.Source = bimage;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            BitmapImage bimage = new BitmapImage(new Uri("pack://application:,,,/Image/icon-lock-normal@1080p.png"));
            img_black.Source = bimage;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_main.RSUseToolBlack();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Pins the window topmost without moving it, then MoveWindow places it at (0, 0) at
            // the primary screen's size.
            Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
            Win32Api.MoveWindow(m_hWnd, 0, 0, srcw, srch, true);

            System.Reflection.PropertyInfo pDpiX = typeof(System.Windows.SystemParameters).GetProperty("DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Dpi, also read by reflection, serves as the vertical scale.
            System.Reflection.PropertyInfo pDpi = typeof(System.Windows.SystemParameters).GetProperty("Dpi", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

            int dpiX = (int)pDpiX.GetValue(null, null);
            int dpi = (int)pDpi.GetValue(null, null);

            float m_dpiScaleX = dpiX / 96.0f;
            float m_dpiScaleY = dpi / 96.0f;


            Thickness th = new Thickness();
            // Example: msrcw 1920 at 120 DPI gives scale 1.25 and 1536 units; with an image 200
            // wide, Left is (1536 − 200) / 2 = 668.
            th.Left = (msrcw / m_dpiScaleX - img_black.Width) / 2;
            // msrch is the full-screen client height, so the image sits 40 units above its bottom;
            // with msrch 1040 at scale 1.25 and an image 100 high, Top is 832 − 100 − 40 = 692.
            th.Top = msrch / m_dpiScaleY - img_black.Height - 40;
            th.Right = 0;
            th.Bottom = 0;
            img_black.Margin = th;
            img_black.Visibility = Visibility.Visible;
        }
    }
}
