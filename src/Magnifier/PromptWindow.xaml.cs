/*
 * Shows a short topmost notice, either text or a colored ellipse, and fades it out. When the label
 * loads, a DispatcherTimer ticks every 25 ms and lowers opacity by 0.025 per tick. After 40 ticks,
 * about one second, the window is fully transparent and closes.
 */
using System;
using System.Windows;

namespace Magnifier
{
    /// <summary>
    /// Interaction logic for PromptWindow.xaml
    /// </summary>
    public partial class PromptWindow : Window
    {
        int srcw = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_CXVIRTUALSCREEN);
        int srch = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_CYVIRTUALSCREEN);
        int ox = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_XVIRTUALSCREEN);
        int oy = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_YVIRTUALSCREEN);

        int msrcw = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SystemMetrics.SM_CXSCREEN);
        int msrch = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SystemMetrics.SM_CYSCREEN);

        /// <summary>
        /// Counts timer ticks; setString resets it to 0, which restarts the fade from full opacity.
        /// </summary>
        public int m_iTick = 0;
        public string strshow = "Prompt";

        public PromptWindow()
        {
            InitializeComponent();
            this.Topmost = true;
        }

        public void setString(string s)
        {
            this.SPShowPenColor.Visibility = System.Windows.Visibility.Hidden;
            this.labshow.Visibility = System.Windows.Visibility.Visible;

            this.strshow = s;
            m_iTick = 0;
            this.labshow.Content = this.strshow;
        }

        public void setColor(System.Windows.Media.Color color)
        {
            this.labshow.Visibility = System.Windows.Visibility.Hidden;
            this.SPShowPenColor.Visibility = System.Windows.Visibility.Visible;

            String name = "BorderPenColor";
            // The ellipse must exist in the XAML under this name, or FindName gives null and
            // setting Fill throws.
            System.Windows.Shapes.Ellipse ellipse = (System.Windows.Shapes.Ellipse)this.FindName(name);
            ellipse.Fill = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 25);
            dispatcherTimer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.m_iTick++;
            // Example: tick 20 gives opacity 0.5 and tick 40 gives 0.
            this.Opacity = 1 - 0.025 * this.m_iTick;
            // Stops the timer before closing so no later tick touches the closed window.
            if (m_iTick == 40)
            {
                (sender as System.Windows.Threading.DispatcherTimer).Stop();
                this.Opacity = 0;
                m_iTick = 0;
                this.Close();
            }
        }
    }
}
