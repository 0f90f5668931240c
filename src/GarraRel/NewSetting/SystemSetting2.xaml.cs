/*
 * Settings window for the pen: it switches between key-setting, common-setting, help and key-test
 * panels and writes each choice into the shared Magnifier.App.PublicValue.FoSmartPenSetting
 * object, which is saved only when btnClose hides the window. A loopback UDP listener started in
 * the constructor re-arms itself after every datagram and, on the UI thread, closes the link-file
 * dialog opened by btnLink and stores the received path as the Key C link. The update check reads
 * the local Update.ini, downloads the remote ini on a background thread, compares the two update
 * times and starts the updater program only when the remote time is later.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace GarraRel.NewSetting
{
    /// <summary>
    /// SystemSetting2.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSetting2 : Window
    {

        /// <summary>
        /// Created and bound in the constructor and kept for the window's whole life; btnClose only
        /// hides the window, so the listener keeps running.
        /// </summary>
        UdpClient udpClient;
        const int udpPort = 38901;
        
        /// <summary>
        /// Set by btnLink_Click and closed from ReceiveCallback; it stays null until the link
        /// button has been clicked.
        /// </summary>
        public RSLinkFileSelectHide FoLinkFileSelect;

        /// <summary>
        /// 获取string资源
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public string GetResourceString(string s)
        {
            // The cast expects the resource to be a string; FindResource throws if the key is not
            // found.
            return (string)FindResource(s);
        }

        public SystemSetting2()
        {
            InitializeComponent();

            gridKeyTest.Visibility = Visibility.Hidden;
            gridHelp.Visibility = Visibility.Hidden;
            gridCommonSetting.Visibility = Visibility.Hidden;
            gridKeySet.Visibility = Visibility.Visible;
            gridKey1.Visibility = Visibility.Hidden;
            gridKey2.Visibility = Visibility.Hidden;
            gridKey3.Visibility = Visibility.Hidden;
            gridKey4.Visibility = Visibility.Hidden;
            gridKeyC.Visibility = Visibility.Hidden;
            gridKeyC_Link.Visibility = Visibility.Hidden;

            gridSpotlightSetting.Visibility = Visibility.Hidden;
            gridMagnifierSetting.Visibility = Visibility.Hidden;
            gridLaserSetting.Visibility = Visibility.Visible;

            // Stepping the value up by one, down by one and then back to d leaves it where it
            // started, but anything bound to or listening for changes of SpotlightSize.Value runs
            // during these steps.
            double d = SpotlightSize.Value;
            SpotlightSize.Value += 1;
            SpotlightSize.Value -= 1;
            SpotlightSize.Value = d;

            string sVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            // Any language ID other than 0x0804 gets a space between the title resource and the
            // version number.
            if (Magnifier.App.PublicValue.FoSmartPenSetting.FiLanID != 0x0804)
            {
                sVersion = " " + sVersion;
            }
            
            lblVersion.Content = GetResourceString("Setting.Title7") + sVersion;

            Key1TestPnl.Init("Key 1", testKey1);
            Key2TestPnl.Init("Key 2", testKey2);
            Key3TestPnl.Init("Key 3", testKey3);
            Key4TestPnl.Init("Key 4", testKey4);
            KeyCTestPnl.Init("Key C", testKeyC);

            // Only 0x0804 selects index 1; 0x0409 and every other ID select index 0, which is the
            // same index cbbLan_SelectionChanged maps back to 0x0409.
            if (Magnifier.App.PublicValue.FoSmartPenSetting.FiLanID == 0x0409)
            {
                cbbLan.SelectedIndex = 0;
            }
            else if (Magnifier.App.PublicValue.FoSmartPenSetting.FiLanID == 0x0804)
            {
                cbbLan.SelectedIndex = 1;
            }
            else
            {
                cbbLan.SelectedIndex = 0;
            }

            chkAutoStart.IsChecked = Magnifier.App.PublicValue.FoSmartPenSetting.FbAutoStar;

            // Binding to IPAddress.Loopback means only datagrams sent from this machine to port
            // 38901 arrive; BeginReceive starts the loop that ReceiveCallback keeps going.
            udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            udpClient.BeginReceive(ReceiveCallback, null);
        }

        /// <summary>
        /// Runs on a thread-pool thread. The expected text contains "GarraRelFile", then '@', then a
        /// path. The literal "null" after '@' leaves the current Key C link unchanged.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar)
        {
            // Only a placeholder: EndReceive overwrites it with the sender's address.
            IPEndPoint remoteIpEndPoint = new IPEndPoint(IPAddress.Any, udpPort);
            byte[] receiveBytes = udpClient.EndReceive(ar, ref remoteIpEndPoint);
            string receivedData = Encoding.UTF8.GetString(receiveBytes);

            // 更新UI，需要在UI线程中执行
            Dispatcher.Invoke(() =>
            {
                if (receivedData.IndexOf("GarraRelFile") >= 0)
                {
                    // For "GarraRelFile@C:\x.txt" data becomes "C:\x.txt"; only the text between
                    // the first and second '@' is taken.
                    string data = receivedData.Split('@')[1];
                    // FoLinkFileSelect is null until btnLink has been clicked, or may already be
                    // closed; either failure is swallowed so the link can still be stored.
                    try
                    {
                        FoLinkFileSelect.Close();
                    }
                    catch (Exception)
                    {
                    }
                    if (data != "null")
                    {
                        // The path is stored only in memory; it is written to disk when btnClose
                        // calls SaveSetting.
                        Magnifier.App.PublicValue.FoSmartPenSetting.FsKeyCLink = data;
                    }
                }
            });

            udpClient.BeginReceive(ReceiveCallback, null);
        }

        /// <summary>
        /// 载入配置参数
        /// </summary>
        public void LoadSetting()
        {
            // Bindings inside gridKeySet read from and write to the shared setting object
            // directly, so edits take effect without a separate apply step.
            gridKeySet.DataContext = Magnifier.App.PublicValue.FoSmartPenSetting;
        }
        

        /// <summary>
        /// The five key buttons act as an accordion: clicking one shows its grid, hides the other
        /// four and marks only that button's Tag with "1"; clicking it again while its grid is
        /// shown hides it and clears the Tag.
        /// </summary>
        private void btnKeyC_Click(object sender, RoutedEventArgs e)
        {
            // IsVisible is also false while an ancestor such as gridKeySet is hidden, so in that
            // state a click takes the show branch even if gridKeyC's own Visibility is Visible.
            if (gridKeyC.IsVisible)
            {
                gridKeyC.Visibility = Visibility.Hidden;
                btnKeyC.Tag = "";
                return;
            }
            btnKey1.Tag = "";
            btnKey2.Tag = "";
            btnKey3.Tag = "";
            btnKey4.Tag = "";
            btnKeyC.Tag = "1";
            gridKey1.Visibility = Visibility.Hidden;
            gridKey2.Visibility = Visibility.Hidden;
            gridKey3.Visibility = Visibility.Hidden;
            gridKey4.Visibility = Visibility.Hidden;
            gridKeyC.Visibility = Visibility.Visible;
        }

        private void btnKey3_Click(object sender, RoutedEventArgs e)
        {
            if (gridKey3.IsVisible)
            {
                gridKey3.Visibility = Visibility.Hidden;
                btnKey3.Tag = "";
                return;
            }
            btnKey1.Tag = "";
            btnKey2.Tag = "";
            btnKey3.Tag = "1";
            btnKey4.Tag = "";
            btnKeyC.Tag = "";
            gridKey1.Visibility = Visibility.Hidden;
            gridKey2.Visibility = Visibility.Hidden;
            gridKey3.Visibility = Visibility.Visible;
            gridKey4.Visibility = Visibility.Hidden;
            gridKeyC.Visibility = Visibility.Hidden;
        }

        private void btnKey1_Click(object sender, RoutedEventArgs e)
        {
            if (gridKey1.IsVisible)
            {
                gridKey1.Visibility = Visibility.Hidden;
                btnKey1.Tag = "";
                return;
            }
            btnKey1.Tag = "1";
            btnKey2.Tag = "";
            btnKey3.Tag = "";
            btnKey4.Tag = "";
            btnKeyC.Tag = "";
            gridKey1.Visibility = Visibility.Visible;
            gridKey2.Visibility = Visibility.Hidden;
            gridKey3.Visibility = Visibility.Hidden;
            gridKey4.Visibility = Visibility.Hidden;
            gridKeyC.Visibility = Visibility.Hidden;
        }

        private void btnKey4_Click(object sender, RoutedEventArgs e)
        {
            if (gridKey4.IsVisible)
            {
                gridKey4.Visibility = Visibility.Hidden;
                btnKey4.Tag = "";
                return;
            }
            btnKey1.Tag = "";
            btnKey2.Tag = "";
            btnKey3.Tag = "";
            btnKey4.Tag = "1";
            btnKeyC.Tag = "";
            gridKey1.Visibility = Visibility.Hidden;
            gridKey2.Visibility = Visibility.Hidden;
            gridKey3.Visibility = Visibility.Hidden;
            gridKey4.Visibility = Visibility.Visible;
            gridKeyC.Visibility = Visibility.Hidden;
        }

        private void btnKey2_Click(object sender, RoutedEventArgs e)
        {
            if (gridKey2.IsVisible)
            {
                gridKey2.Visibility = Visibility.Hidden;
                btnKey2.Tag = "";
                return;
            }
            btnKey1.Tag = "";
            btnKey2.Tag = "1";
            btnKey3.Tag = "";
            btnKey4.Tag = "";
            btnKeyC.Tag = "";
            gridKey1.Visibility = Visibility.Hidden;
            gridKey2.Visibility = Visibility.Visible;
            gridKey3.Visibility = Visibility.Hidden;
            gridKey4.Visibility = Visibility.Hidden;
            gridKeyC.Visibility = Visibility.Hidden;
        }

        private void cbbKey4LonePress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still running, before this
            // field is set; returning early avoids touching the grids then.
            if (gridSpotlightSetting == null)
            {
                return;
            }
            gridSpotlightSetting.Visibility = Visibility.Hidden;
            gridLaserSetting.Visibility = Visibility.Hidden;
            gridMagnifierSetting.Visibility = Visibility.Hidden;
            // Index 0 shows the laser grid, 1 the spotlight grid and 2 the magnifier grid; any
            // other index leaves all three hidden.
            if (cbbKey4LonePress.SelectedIndex == 0)
            {
                gridLaserSetting.Visibility = Visibility.Visible;
            }
            else if (cbbKey4LonePress.SelectedIndex == 1)
            {
                gridSpotlightSetting.Visibility = Visibility.Visible;
            }
            else if (cbbKey4LonePress.SelectedIndex == 2)
            {
                gridMagnifierSetting.Visibility = Visibility.Visible;
            }
        }

        private void RadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // The Key C link grid follows the checked state of whichever radio button these
            // handlers are attached to.
            gridKeyC_Link.Visibility = Visibility.Hidden;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            gridKeyC_Link.Visibility = Visibility.Visible;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Saving before hiding is what persists every change made in this window, including a
            // Key C link received over UDP.
            Magnifier.App.PublicValue.FoSmartPenSetting.SaveSetting();
            this.Hide();
        }

        //打开文件选择界面选择文件路径
        private void btnLink_Click(object sender, RoutedEventArgs e)
        {
            // A new dialog is created on every click. ShowDialog runs a nested message loop, so
            // the Dispatcher.Invoke in ReceiveCallback can still run and close it.
            FoLinkFileSelect = new RSLinkFileSelectHide();
            FoLinkFileSelect.ShowDialog();
        }

        private void btnCommonSet_Click(object sender, RoutedEventArgs e)
        {
            // Entering common settings always opens on its settings subpage, with the about page
            // hidden.
            btnCommonSetting.Tag = "1";
            btnAboutUs.Tag = "";
            lblTitle.Visibility = Visibility.Visible;
            lblTitle.Content = GetResourceString("Setting.Title2");
            gridKeySet.Visibility = Visibility.Hidden;
            gridCommonSetting.Visibility = Visibility.Visible;

            btnCommonSetting.Tag = "1";
            gridCommonSetting_Settting.Visibility = Visibility.Visible;
            gridCommmonSetting_AboutUs.Visibility = Visibility.Hidden;
        }

        private void btnCommonSetReturn_Click(object sender, RoutedEventArgs e)
        {
            lblTitle.Visibility = Visibility.Hidden;
            // Restoring the default title text keeps lblTitle consistent for the next time it is
            // shown.
            lblTitle.Content = GetResourceString("TrayTipText");
            gridKeySet.Visibility = Visibility.Visible;
            gridCommonSetting.Visibility = Visibility.Hidden;
        }

        private void cbbLan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 writes 0x0409 and every other index writes 0x0804, the inverse of the
            // mapping used in the constructor.
            if (cbbLan.SelectedIndex == 0)
            {
                Magnifier.App.PublicValue.FoSmartPenSetting.FiLanID = 0x0409;
            }
            else
            {
                Magnifier.App.PublicValue.FoSmartPenSetting.FiLanID = 0x0804;
            }
        }

        private void btnCommonSetting_Click(object sender, RoutedEventArgs e)
        {
            btnCommonSetting.Tag = "1";
            btnAboutUs.Tag = "";
            gridCommonSetting_Settting.Visibility = Visibility.Visible;
            gridCommmonSetting_AboutUs.Visibility = Visibility.Hidden;
        }

        private void btnAboutUs_Click(object sender, RoutedEventArgs e)
        {
            btnCommonSetting.Tag = "";
            btnAboutUs.Tag = "1";
            gridCommonSetting_Settting.Visibility = Visibility.Hidden;
            gridCommmonSetting_AboutUs.Visibility = Visibility.Visible;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The link is started through the shell with its URI text; marking the event handled
            // stops the Hyperlink from navigating as well.
            Process.Start(new ProcessStartInfo(e.Uri.ToString()));
            e.Handled = true;
        }

        private void btnHelpSetReturn_Click(object sender, RoutedEventArgs e)
        {
            lblTitle.Visibility = Visibility.Hidden;
            lblTitle.Content = GetResourceString("TrayTipText");
            gridKeySet.Visibility = Visibility.Visible;
            gridHelp.Visibility = Visibility.Hidden;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            lblTitle.Visibility = Visibility.Visible;
            lblTitle.Content = GetResourceString("Setting.Title4");
            gridKeySet.Visibility = Visibility.Hidden;
            gridHelp.Visibility = Visibility.Visible;
        }

        private void btnKeyTestSetReturn_Click(object sender, RoutedEventArgs e)
        {
            lblTitle.Visibility = Visibility.Hidden;
            lblTitle.Content = GetResourceString("TrayTipText");
            gridKeySet.Visibility = Visibility.Visible;
            gridKeyTest.Visibility = Visibility.Hidden;
            // The key-test subtitle is shown and hidden together with gridKeyTest.
            lblTesttitle.Visibility = Visibility.Hidden;
        }

        private void btnKeyTest_Click(object sender, RoutedEventArgs e)
        {
            lblTitle.Visibility = Visibility.Visible;
            lblTitle.Content = GetResourceString("Setting.btnKeyTest");
            lblTesttitle.Visibility = Visibility.Visible;
            gridKeySet.Visibility = Visibility.Hidden;
            gridKeyTest.Visibility = Visibility.Visible;
        }

        private void chkAutoStart_Unchecked(object sender, RoutedEventArgs e)
        {
            // The flag is only written to the setting object here; it is persisted by SaveSetting
            // on close.
            Magnifier.App.PublicValue.FoSmartPenSetting.FbAutoStar = false;
        }

        private void chkAutoStart_Checked(object sender, RoutedEventArgs e)
        {
            Magnifier.App.PublicValue.FoSmartPenSetting.FbAutoStar = true;
        }

        /// <summary>
        /// Panel index 1 to 4 routes to keys 1 to 4 and 5 to Key C; any other index is ignored.
        /// </summary>
        public void TestKey(int pnlIndex, string sKey)
        {
            if (pnlIndex == 1)
            {
                Key1TestPnl.KeyChoose(sKey);
            }
            else if (pnlIndex == 2)
            {
                Key2TestPnl.KeyChoose(sKey);
            }
            else if (pnlIndex == 3)
            {
                Key3TestPnl.KeyChoose(sKey);
            }
            else if (pnlIndex == 4)
            {
                Key4TestPnl.KeyChoose(sKey);
            }
            else if (pnlIndex == 5)
            {
                KeyCTestPnl.KeyChoose(sKey);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth is measured only after layout, so this runs on Loaded; with the label at
            // left 20 and width 80, the grid goes to left 110 and a fixed top of 502.
            gridTempColor.Margin = new Thickness(lblKey1ColorCHange.Margin.Left + lblKey1ColorCHange.ActualWidth + 10, 502,0,0);
        }

        /// <summary>
        /// These fields are shared by btnFindNew_Click, the download thread and
        /// UpdateIniDownFinish; FsDownPath ends in a backslash so file names can be appended
        /// directly.
        /// </summary>
        string FsDownPath; //下载文件存储路径
        string oldTime;
        DateTime oldDatetime;
        string FsUpdateini;
        System.Threading.Thread tdown;
        private void btnFindNew_Click(object sender, RoutedEventArgs e)
        {
            // With no Update.ini beside the program, the click does nothing.
            if (System.IO.File.Exists(Magnifier.App.PublicValue.FsAppPath + "Update.ini"))
            {
                FsDownPath = Magnifier.App.PublicValue.FsCommonPath + "DownLoad\\";
                Magnifier.App.PublicValue.MyCreateDir(FsDownPath, true);
                IniParser.FileIniDataParser parser = new IniParser.FileIniDataParser();
                //读取文件
                IniParser.Model.IniData oldData = parser.ReadFile(Magnifier.App.PublicValue.FsAppPath + "Update.ini");
                //获取相应sections中keys的值
                oldTime = oldData["Version"]["updatetime"];
                FsUpdateini = oldData["UpdatePath"]["UpdateINI"];
                // When the local time does not parse, TryParse leaves oldDatetime at
                // DateTime.MinValue, so any remote time that parses counts as newer.
                if (DateTime.TryParse(oldTime, out oldDatetime)==true)
                {
                    Debug.WriteLine("{0}", oldDatetime);
                }
                DownIni();
            }
        }
        /// <summary>
        /// 在线升级线程方法   文件下载
        /// </summary>
        private void DownIni()
        {
            // A background thread does not keep the process alive if the app exits during the
            // download.
            tdown = new System.Threading.Thread(ThreadDownIniMethod);
            tdown.IsBackground = true;
            tdown.Start(this);
        }
        private void ThreadDownIniMethod(object data)
        {
            SystemSetting2 mWin = (SystemSetting2)data;
            string FsDownPath = mWin.FsDownPath + "update.ini";
            // The finish handler is a static slot on RSHttpOperate and is set before the download
            // starts, so it is in place before the download can finish.
            VelnorioUpdata.RSHttpOperate.FoDownUpdateIniFinishHandler = UpdateIniDownFinish;
            VelnorioUpdata.RSHttpOperate.DownloadIniFile(mWin.FsUpdateini, FsDownPath);
        }
        public void UpdateIniDownFinish(object sender, RoutedEventArgs e)
        {
            // BeginInvoke moves the work to the UI thread without blocking the caller, because
            // this method may be called from the download thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The existence check uses "update.ini" and the read uses "Update.ini"; Windows
                // file names ignore case, so both refer to the same downloaded file.
                if (System.IO.File.Exists(FsDownPath + "update.ini") == true)
                {
                    IniParser.FileIniDataParser parser = new IniParser.FileIniDataParser();
                    //读取文件
                    IniParser.Model.IniData data = parser.ReadFile(FsDownPath + "Update.ini");
                    //提取.ini文件中的更新时间
                    DateTime newControlTime;                  
                    if (DateTime.TryParse(data["Version"]["updatetime"], out newControlTime) == true)
                    {
                        // A local time equal to or later than the remote one means no update: for
                        // example 2 June locally against 1 June remotely disables the button and
                        // shows the Update.Hint3 text.
                        if (DateTime.Compare(oldDatetime, newControlTime) >= 0)
                        {
                            btnFindNew.IsEnabled = false;
                            string sMessage3 = (string)FindResource("Update.Hint3");
                            btnFindNew.Content = sMessage3;
                        }
                        else
                        {
                            // The language ID is passed in decimal form, so 0x0409 becomes the
                            // argument text "1033".
                            string arg = "IQClassOne " + Magnifier.App.PublicValue.FoSmartPenSetting.FiLanID.ToString();
                            Process.Start(Magnifier.App.PublicValue.FsAppPath + "VelnorioUpdata.exe", arg);
                        }
                    }
                    else
                    {
                        // A remote time that does not parse is handled the same way as having no
                        // newer version.
                        btnFindNew.IsEnabled = false;
                        string sMessage3 = (string)FindResource("Update.Hint3");
                        btnFindNew.Content = sMessage3;
                    }
                }
            }));
        }
    }
}
