/*
 * Lets the user choose which function one pen button triggers, using radio buttons named rb1 to
 * rb8 inside penSetSp. A host calls SetPenSettingHandle and InitKey before the page loads. InitKey
 * reads the saved choice for that button from SettingData, checks the matching radio button, and
 * fills in the button label, the function label and the pen image. Page_Loaded reports the panel
 * height to the pen-setting handle and attaches hover and click handlers to each radio button. A
 * click writes the new function back into SettingData and refreshes the function label.
 */
using WpfApp1;
using static WpfApp1.Win32Api;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Magnifier
{
    /// <summary>
    /// KeySettingNew.xaml 的交互逻辑
    /// </summary>
    public partial class KeySettingNew : Page
    {
        /// <summary>
        /// 笔操作句柄
        /// </summary>
        public IQPenSetting m_setting = null;

        /// <summary>
        /// 当前选中笔样
        /// </summary>
        public SwitchKey m_key;

        /// <summary>
        /// 默认光标选中
        /// </summary>
        public int m_iSelect = 0;

        /// <summary>
        /// 构造
        /// </summary>
        public KeySettingNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="key"></param>
        public void InitKey(SwitchKey key)
        {
            // The button is stored first because InitPenImageAndShowTip and every later click
            // branch on m_key.
            m_key = key;
            // Each saved SettingData value is a zero-based function index, so Key3C holding 2
            // checks rb3. A key outside these five cases leaves the selection as it was.
            switch (m_key)
            {
                case SwitchKey.Key4C:
                    InitRadioButtonSelect((int)SettingData.Key4C);
                    break;
                case SwitchKey.Key3C:
                    InitRadioButtonSelect((int)SettingData.Key3C);
                    break;
                case SwitchKey.Key3P:
                    InitRadioButtonSelect((int)SettingData.Key3P);
                    break;
                case SwitchKey.Key2C:
                    InitRadioButtonSelect((int)SettingData.Key2C);
                    break;
                case SwitchKey.Key2P:
                    InitRadioButtonSelect((int)SettingData.Key2P);
                    break;
            }
            // This runs after the selection so that the function label uses the index just stored
            // in m_iSelect.
            InitPenImageAndShowTip();
        }

        private void InitPenImageAndShowTip()
        {
            // Here m_iSelect is zero-based, as set by InitRadioButtonSelect, so one is added.
            // Index 2 gives the resource key NotesFun3, the same key a click on rb3 produces.
            string funname= string.Format("NotesFun{0}", m_iSelect+1);
            // Key4C, Key3C and Key2C use the NotesClickKey labels and the .1 images. Key3P and
            // Key2P use the NotesPressKey labels and the .2 images.
            switch (m_key)
            {
                case SwitchKey.Key4C:
                    // FindResource throws when a key is absent, so every reachable NotesFun index
                    // needs a resource entry.
                    LabName.Content = Application.Current.FindResource("NotesClickKey4").ToString();
                    LabNameFun.Content = Application.Current.FindResource(funname).ToString();
                    img_key.Source = new BitmapImage(new Uri("../Image/Pen4.1.png", UriKind.Relative));
                    break;
                case SwitchKey.Key3C:
                    LabName.Content = Application.Current.FindResource("NotesClickKey3").ToString();
                    LabNameFun.Content = Application.Current.FindResource(funname).ToString();
                    img_key.Source = new BitmapImage(new Uri("../Image/Pen3.1.png", UriKind.Relative));
                    break;
                case SwitchKey.Key3P:
                    LabName.Content = Application.Current.FindResource("NotesPressKey3").ToString();
                    LabNameFun.Content = Application.Current.FindResource(funname).ToString();
                    img_key.Source = new BitmapImage(new Uri("../Image/Pen3.2.png", UriKind.Relative));
                    break;
                case SwitchKey.Key2C:
                    LabName.Content = Application.Current.FindResource("NotesClickKey2").ToString();
                    LabNameFun.Content = Application.Current.FindResource(funname).ToString();
                    img_key.Source = new BitmapImage(new Uri("../Image/Pen2.1.png", UriKind.Relative));
                    break;
                case SwitchKey.Key2P:
                    LabName.Content = Application.Current.FindResource("NotesPressKey2").ToString();
                    LabNameFun.Content = Application.Current.FindResource(funname).ToString();
                    img_key.Source = new BitmapImage(new Uri("../Image/Pen2.2.png", UriKind.Relative));
                    break;
            }
        }

        /// <summary>
        /// 初始化RadioButton选中
        /// </summary>
        /// <param name="i">选中序号</param>
        private void InitRadioButtonSelect(int i)
        {
            // In this method m_iSelect keeps the zero-based index, while RadioButton_Click stores
            // the one-based button number.
            m_iSelect = i;
            // Radio button names start at rb1, so index i maps to rb(i+1).
            string rbName = string.Format("rb{0}", i + 1);
            // Only direct children of penSetSp are searched. If no name matches, nothing is
            // checked.
            foreach (var item in this.penSetSp.Children)
            {
                if(item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if(rb.Name == rbName)
                    {
                        rb.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// 进入区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_DragEnter(object sender, MouseEventArgs e)
        {
            // Hovering lightens the background to gray 68, and DragLeave restores gray 51.
            Color color = Color.FromArgb(255, 68, 68, 68);
            ((RadioButton)sender).Background = new SolidColorBrush(color);
        }

        /// <summary>
        /// 离开区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_DragLeave(object sender, MouseEventArgs e)
        {
            Color color = Color.FromArgb(255, 51, 51, 51);
            ((RadioButton)sender).Background = new SolidColorBrush(color);
        }

        /// <summary>
        /// 得到笔操作指针
        /// </summary>
        /// <param name="o"></param>
        public void SetPenSettingHandle(object o)
        {
            // The cast throws if o is not an IQPenSetting. Page_Loaded needs this handle to be set
            // before it runs.
            m_setting = (IQPenSetting)(o);
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // m_setting must already be set through SetPenSettingHandle, or this call fails.
            m_setting.SetFrameH(this.penSetSp.Height);
            foreach (var item in this.penSetSp.Children)
            {
                if (item is RadioButton)
                {
                    // Removed first, so a later Loaded keeps one handler each.
                    ((RadioButton)item).MouseEnter -= new MouseEventHandler(RadioButton_DragEnter);
                    ((RadioButton)item).MouseLeave -= new MouseEventHandler(RadioButton_DragLeave);
                    ((RadioButton)item).Click -= new RoutedEventHandler(RadioButton_Click);
                    ((RadioButton)item).MouseEnter += new MouseEventHandler(RadioButton_DragEnter);
                    ((RadioButton)item).MouseLeave += new MouseEventHandler(RadioButton_DragLeave);
                    ((RadioButton)item).Click += new RoutedEventHandler(RadioButton_Click);
                }
            }
        }

        /// <summary>
        /// 点击RadioButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int iRb = 0;
            // Maps the sender's name to its one-based number, so rb3 gives 3. Any unlisted name
            // gives 0.
            switch (((RadioButton)sender).Name)
            {
                case "rb1":
                    iRb = 1;
                    break;
                case "rb2":
                    iRb = 2;
                    break;
                case "rb3":
                    iRb = 3;
                    break;
                case "rb4":
                    iRb = 4;
                    break;
                case "rb5":
                    iRb = 5;
                    break;
                case "rb6":
                    iRb = 6;
                    break;
                case "rb7":
                    iRb = 7;
                    break;
                case "rb8":
                    iRb = 8;
                    break;
                default:
                    iRb = 0;
                    break;
            }
            // From here on, m_iSelect holds the one-based button number.
            m_iSelect = iRb;
            // The saved function value is one less than the button number, which matches the
            // zero-based index InitKey reads back. A click on rb3 stores 2.
            switch (m_key)
            {
                case SwitchKey.Key2C:
                    SettingData.Key2C = (SwitchNewKeyFunction)m_iSelect - 1;
                    break;
                case SwitchKey.Key2P:
                    SettingData.Key2P = (SwitchNewKeyFunction)m_iSelect - 1;
                    break;
                case SwitchKey.Key3C:
                    SettingData.Key3C = (SwitchNewKeyFunction)m_iSelect - 1;
                    break;
                case SwitchKey.Key3P:
                    SettingData.Key3P = (SwitchNewKeyFunction)m_iSelect - 1;
                    break;
                case SwitchKey.Key4C:
                    SettingData.Key4C = (SwitchNewKeyFunction)m_iSelect - 1;
                    break;
                default:
                    break;
            }
            // m_iSelect is one-based at this point, so no offset is added and rb3 shows NotesFun3.
            string funname = string.Format("NotesFun{0}", m_iSelect);
            LabNameFun.Content = Application.Current.FindResource(funname).ToString();
        }
    }
}
