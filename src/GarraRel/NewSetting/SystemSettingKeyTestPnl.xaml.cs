/*
 * Shows one key-test panel that briefly highlights a pressed key. Init sets the caption and gray
 * styling, builds a one-second timer and hides a caller-supplied element. KeyChoose shows the key,
 * switches the panel to yellow and white, reveals that element and starts the timer. The tick then
 * restores the gray idle state. Init must run before KeyChoose, because the timer and element are
 * only assigned in Init.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace GarraRel.NewSetting
{
    /// <summary>
    /// SystemSettingKeyTestPnl.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingKeyTestPnl : UserControl
    {
        private readonly System.Windows.Media.SolidColorBrush foLineColorGaly = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 96, 96, 96));
        private readonly System.Windows.Media.SolidColorBrush foLineColorYello = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 204, 13));

        /// <summary>
        /// Created in Init; null until then.
        /// </summary>
        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Shown by KeyChoose and hidden again when the timer ticks.
        /// </summary>
        FrameworkElement element;
        public SystemSettingKeyTestPnl()
        {
            InitializeComponent();    
        }
        public void Init( string sCap, FrameworkElement outelement)
        {
            rectLine.Stroke =  foLineColorGaly ;
            lblCap.Foreground = foLineColorGaly ;

            lblCap.Content = sCap;
            lblKey.Content = "";

            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_SimulationEsc);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);

            dispatcherTimer.Stop();

            element = outelement;
            element.Visibility = Visibility.Hidden ;
        }
        private void dispatcherTimer_SimulationEsc(object sender, System.EventArgs e)
        {
            // Stopping first makes the tick run once per KeyChoose, so the highlight lasts about
            // one second.
            dispatcherTimer.Stop();
            rectLine.Stroke = foLineColorGaly;
            lblCap.Foreground = foLineColorGaly;
            lblKey.Content = "";

            element.Visibility = Visibility.Hidden;
        }

        public void KeyChoose(string sKey )
        {
            lblKey.Content = sKey;
            rectLine.Stroke = foLineColorYello;
            lblKey.Foreground = System.Windows.Media.Brushes.White;
            lblCap.Foreground = System.Windows.Media.Brushes.White;
            element.Visibility = Visibility.Visible ;

            dispatcherTimer.Start();
        }
    }
}
