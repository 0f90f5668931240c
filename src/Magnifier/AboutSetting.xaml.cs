/*
 * Drives an about-and-settings page that shows two localized hyperlinks, a language choice made of
 * radio buttons named rb1 to rb8, and two check boxes for auto-start and update prompts. Each time
 * the tab control loads, the page rebuilds the links, checks the radio button stored in
 * SettingData.iSelectLanguageIndex, copies SettingData's 1/0 flags into the two bool properties
 * and raises PropertyChanged for them. Clicks write the other way: a radio button stores its
 * zero-based index, switches the language and rebuilds the links, and each check box stores its
 * bool back into SettingData as 1 or 0.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Magnifier
{
    /// <summary>
    /// AboutSetting.xaml 的交互逻辑
    /// </summary>
    public partial class AboutSetting : Page, INotifyPropertyChanged
    {
        //下列定义的变量保存语言界面当前被选中的单选按钮
        public int m_iSelect = 0;

        //下列定义的变量用来控制开机是否自动启动
        public bool bCheckAutoStart { get; set; }

        //下列定义的变量用来控制更新版本软件是否进行提示。
        public bool bUpdataSoft { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AboutSetting()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// 输入官网链接设置
        /// </summary>
        public void SetHyperLinkIQ()
        {
            // The link text comes from an application resource, and FindResource throws if the key
            // is absent, so the page relies on that key existing.
            string strIQ = Application.Current.FindResource("SettingIQURL").ToString();
            Color color = Color.FromArgb(255, 251, 232, 22);

            Label label = new Label();
            Hyperlink hyperLink = new Hyperlink(new Run(strIQ));
            hyperLink.Foreground = new SolidColorBrush(color);
            hyperLink.NavigateUri = new Uri("http://www.vendor.example");//设置导航到的位置  
            // The handler hands the absolute URI to Process.Start, and setting Handled stops the
            // event from routing further.
            hyperLink.RequestNavigate +=
                    (sender, e) =>
                    {
                        //执行超链接
                        System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                        e.Handled = true;
                    };
            label.Content = hyperLink;
            // Every call adds one more label, so callers clear the canvas first or the links pile
            // up.
            CanvasLinkIQ.Children.Add(label);
        }

        /// <summary>
        /// 检查更新界面的官网链接设置
        /// </summary>
        public void SetHyperLink()
        {
            // Same construction as SetHyperLinkIQ, except for the resource key, the font size and
            // centring, and the target canvas.
            string strIQ = Application.Current.FindResource("SettingCheckUpdate").ToString();
            Color color = Color.FromArgb(255, 251, 232, 22);

            Label label = new Label();
            Hyperlink hyperLink = new Hyperlink(new Run(strIQ));
            hyperLink.Foreground = new SolidColorBrush(color);
            hyperLink.NavigateUri = new Uri("http://www.vendor.example");//设置导航到的位置  
            hyperLink.RequestNavigate +=
                    (sender, e) =>
                    {
                        //执行超链接
                        System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                        e.Handled = true;
                    };
            label.Content = hyperLink;
            label.FontSize = 16;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.HorizontalAlignment = HorizontalAlignment.Center;
            CanvasUpdata.Children.Add(label);
        }

        /// <summary>
        /// Runs on every load of the tab control, so all state set here is refreshed from
        /// SettingData each time the page is shown.
        /// </summary>
        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The links of an earlier visit are removed before they are added again.
            this.CanvasLinkIQ.Children.Clear();
            this.CanvasUpdata.Children.Clear();
            //设置官网网址链接
            SetHyperLinkIQ();

            //检查更新页面的链接
            SetHyperLink();

            //设置语言页面的语言初始选择
            InitRadioButtonSelect(SettingData.iSelectLanguageIndex);

            //主页面自动启动功能项初始化
            if (SettingData.iAutoStart == 1)
            {
                // Only the value 1 turns the option on; 0 and any other stored value read as off.
                bCheckAutoStart = true;
            }
            else //主页面自动启动功能项初始化
            {
                bCheckAutoStart = false;
            }

            //检查更新页面的更新初始化选择框状态。
            if (SettingData.iUpdataSoft == 1)
            {
                // As with auto-start, only 1 counts as enabled.
                bUpdataSoft = true;
            }
            else
            {
                bUpdataSoft = false;
            }
            //每次进入关于设置选项时，主页面复选框的状态与数据对应
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckAutoStart"));
            //每次进入关于设置选项时，检查更新页面复选框的状态与数据对应
            PropertyChanged(this, new PropertyChangedEventArgs("bUpdataSoft"));
        }
        
        //复选框事件处理
        void  CheckboxUpdata_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the current bUpdataSoft into SettingData as 1 or 0, as checkboxUpdata_Click
            // does, but raises no PropertyChanged.
            if (bUpdataSoft)
            {
                SettingData.iUpdataSoft = 1;
            }
            else
            {
                SettingData.iUpdataSoft = 0;
            }
        }
        
        //初始化选择时那个单选按钮状态被选中
        private void InitRadioButtonSelect(int i)
        {
            // i is the zero-based language index, while button names are one-based.
            m_iSelect = i;
            // For example, index 2 gives "rb3", the name RadioButton_Click maps back to 3 and then
            // to index 2.
            string strChecked = string.Format("rb{0}", i + 1);
            foreach (UIElement childUIE in SPLanguage.Children)
            {
                //找到界面中的单选按钮
                if (childUIE is RadioButton)
                {
                    // Only RadioButton children are touched, and any other elements in the panel
                    // are skipped.
                    RadioButton radioButton = childUIE as RadioButton;
                    //找到被选中的那个单选按钮
                    if (radioButton.Name == strChecked)
                    {
                        radioButton.IsChecked = true;
                    }
                    //一開始加入滑鼠的移入、移出和點擊相關的function
                    // Removed first, so entering the page again keeps one handler each.
                    ((RadioButton)childUIE).MouseEnter -= new System.Windows.Input.MouseEventHandler(this.RadioButton_DragEnter);
                    ((RadioButton)childUIE).MouseLeave -= new System.Windows.Input.MouseEventHandler(this.RadioButton_DragLeave);
                    ((RadioButton)childUIE).Click -= new System.Windows.RoutedEventHandler(this.RadioButton_Click);
                    ((RadioButton)childUIE).MouseEnter += new System.Windows.Input.MouseEventHandler(this.RadioButton_DragEnter);
                    ((RadioButton)childUIE).MouseLeave += new System.Windows.Input.MouseEventHandler(this.RadioButton_DragLeave);
                    ((RadioButton)childUIE).Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
                }
            }
        }
        
        //渲染颜色
        private void RadioButton_DragEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering sets a darker grey background, and leaving sets a lighter grey one.
            Color color = Color.FromArgb(255, 51, 51, 51);
            ((RadioButton)sender).Background = new SolidColorBrush(color);
        }

        //渲染颜色
        private void RadioButton_DragLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Color color = Color.FromArgb(255, 68, 68, 68);
            ((RadioButton)sender).Background = new SolidColorBrush(color);
        }
        
        //语言界面单选按钮的点击事件处理
        void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int iResult = 0;

            // The button name sets a one-based number, so rb1 gives 1 and rb8 gives 8.
            switch (((RadioButton)sender).Name)
            {
                case "rb1":
                    iResult = 1;
                    break;
                case "rb2":
                    iResult = 2;
                    break;
                case "rb3":
                    iResult = 3;
                    break;
                case "rb4":
                    iResult = 4;
                    break;
                case "rb5":
                    iResult = 5;
                    break;
                case "rb6":
                    iResult = 6;
                    break;
                case "rb7":
                    iResult = 7;
                    break;
                case "rb8":
                    iResult = 8;
                    break;
                default:
                    // An unknown name gives 0, which becomes index -1 when stored below.
                    iResult = 0;
                    break;
            }
            
            //保存被点击的单选按钮的选择
            m_iSelect = iResult;
            //切换语言要用到这个值
            SettingData.iSelectLanguageIndex = iResult - 1;
            //切换语言
            SettingData.SetLanguage();
            //切换语言后重新加载链接用到的语言。
            this.CanvasLinkIQ.Children.Clear();
            // The links are rebuilt only after SetLanguage, so their text is looked up again
            // through FindResource.
            this.CanvasUpdata.Children.Clear();
            this.SetHyperLinkIQ();
            this.SetHyperLink();
        }
        
        //切换主页面复选框的状态后保存设置，关于设置的软件是否开机自动启动
        private void checkboxAutoStart_Click(object sender, RoutedEventArgs e)
        {
            // The method copies whatever bCheckAutoStart holds at click time into
            // SettingData.iAutoStart as 1 or 0.
            if (bCheckAutoStart)
            {
                SettingData.iAutoStart = 1;
            }
            else
            {
                SettingData.iAutoStart = 0;
            }
            // bCheckAutoStart is a plain auto-property that raises no notification on its own, so
            // the event is raised by hand here.
            PropertyChanged(this, new PropertyChangedEventArgs("bCheckAutoStart"));
        }
        
        //切换检查更新页面复选框的状态后保存设置，检查是否要进行软件更新
        private void checkboxUpdata_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as auto-start: the bool is stored in SettingData.iUpdataSoft as 1 or 0.
            if (bUpdataSoft)
            {
                SettingData.iUpdataSoft = 1;
            }
            else
            {
                SettingData.iUpdataSoft = 0;
            }
            // Raised by hand for the same reason, since the auto-property gives no notification
            // itself.
            PropertyChanged(this, new PropertyChangedEventArgs("bUpdataSoft"));
        }
        
        //属性更改事件
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
