using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using System.Windows;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Net.Sockets;
using WpfApp1;
using GarraRel.NewSetting;

namespace GarraRel
{
    /// <summary>
    /// One instance holds the tool windows, the annotation overlay and the gesture flags, so all
    /// key handlers must be called on that same instance to see each other's state.
    /// </summary>
    public class SmartPenKeyOperate
    {
        #region DLLIMPORT
        [DllImport("user32.dll")]
        // 设置此窗体为活动窗体
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// SendMessage is synchronous: the call returns only after the target window has processed
        /// WM_COPYDATA, so a receiver that hangs also stalls the calling handler.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hwnd, int msg, int wParam, ref COPYDATASTRUCT IParam);

        /// <summary>
        /// Declared with CharSet.Unicode, so the verb, file and parameter strings are passed as
        /// UTF-16 to ShellExecuteW.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(
            IntPtr hwnd,
            string lpOperation,
            string lpFile,
            string lpParameters,
            string lpDirectory,
            ShowCommands nShowCmd
        );

        private const int WM_COPYDATA = 0x004A;
        #endregion

        #region MouseAndKeyBoardSimulation

        /// <summary>
        /// Mirrors the native COPYDATASTRUCT field order. lpData is marshalled as a null-terminated
        /// ANSI string, which is why SendCopyMsg adds one to the byte count it stores in cData.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        #endregion
        private Int32 iToolW; private Int32 iToolH;

        // 窗口句柄
        public IntPtr m_hWnd;

        public int RSPenType;
        /// <summary>
        /// Read without a null check by Key2DBClickOperate, Key3LPOperate, Key4LPOperate,
        /// KeyCClickOperate, KeyCLPOperate and ReUseRSTool, so it must be set before any of them
        /// runs.
        /// </summary>
        public SmartPenSetting FoSmartPenSetting;

        //获取屏幕参数
        int srcw = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_CXVIRTUALSCREEN);// 屏幕宽度
        int srch = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_CYVIRTUALSCREEN);// 屏幕高度
        /// <summary>
        /// The virtual screen's width and height above, and its top-left corner below. Together
        /// they span all monitors, and the corner is negative when a monitor sits left of or above
        /// the primary.
        /// </summary>
        int ox = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_XVIRTUALSCREEN);// 虚拟屏幕左上角横坐标
        int oy = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SM_YVIRTUALSCREEN);// 虚拟屏幕左上角纵坐标
        /// <summary>
        /// Height of the primary monitor only, unlike srch, which spans the whole virtual screen.
        /// </summary>
        int msrch = WpfApp1.Win32Api.GetSystemMetrics(WpfApp1.Win32Api.SystemMetrics.SM_CYSCREEN);// 屏幕高度
        /// <summary>
        /// Root folder for screenshots; SaveImgToFilePath adds a per-day subfolder below it.
        /// </summary>
        public string m_strDosktopPath;

        //工具使用
        public Magnifier.MainWindow FoMainWindow;
        /// <summary>
        /// The three tool windows are created together with this object and are then only shown,
        /// hidden or re-initialised, never replaced.
        /// </summary>
        public RSLaserPen FoLaserPen = new RSLaserPen();
        public RSMagnifier FoMagnifier = new RSMagnifier();
        public RSSportLight FoSportLight = new RSSportLight();
        /// <summary>
        /// Position in the tool cycle; None means no presenter tool is selected.
        /// </summary>
        public WpfApp1.Win32Api.SwitchTool FiCurUseTool = WpfApp1.Win32Api.SwitchTool.None;

        /// <summary>
        /// FsCap1, FsCap2 and FsCap3 are the labels passed to TestKey for a click, a double click
        /// and a long press respectively.
        /// </summary>
        public string FsCap1;
        public string FsCap2;
        public string FsCap3;

        /// <summary>
        /// Set only by Key2ClickOperate and cleared by every other gesture, so Key2DBClickOperate
        /// sees true only when the gesture just before it was a Key2 click.
        /// </summary>
        public bool FbBefIsK2Click = false;

        /// <summary>
        /// Recomputed from the running processes at the start of each PowerPoint toggle in
        /// Key4LPOperate.
        /// </summary>
        bool m_bPlayPPT = false;

        /// <summary>
        /// Created lazily by KeyCLPOperate; until then the Key1 handlers skip the overlay branch
        /// because of their null check.
        /// </summary>
        Magnifier.RSAnnotation FoAnnotation = null;

        /// <summary>
        /// Handle to the blank cursor. HideCursor reloads it before each use, because
        /// SetSystemCursor takes ownership of the handle it is given.
        /// </summary>
        IntPtr m_curNull = IntPtr.Zero;

        public static int FiShowCursor { get; set; } = 0;
        /// <summary>
        /// True once ReUseRSTool has selected a tool and false after RSCloseUseTool; the Key2
        /// long-press handlers do nothing while it is false.
        /// </summary>
        public bool m_bStartTool = false;
        public void CreateUDP()
        {
            MouseKeyBoardSimulation.CreateUDP();
        }

        public void CloseUDP()
        {
            MouseKeyBoardSimulation.CloseUDP();
        }

        /// <summary>
        /// Precedence is RS whiteboard, then the JSM copy-message window, then the IQClassOne
        /// window; the first match gets the pen-colour command. With none of them present, only a
        /// visible annotation overlay reacts.
        /// </summary>
        public void Key1ClickOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(1, FsCap1);
                return;
            }

            FbBefIsK2Click = false;
            // Any presenter tool is dropped before the pen command, so the cursor is restored and
            // the tool windows are hidden.
            RSCloseUseTool();


            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost() || CheckIQClassOneSoftTopmost())
            {
                if (CheckRSSoftTopmost())
                {
                    WpfApp1.Win32Api.PostMessage(WpfApp1.Win32Api.FindWindow("TfrmReSent", "EBoard"), 2034, 190, 0);
                }
                else if (CheckJSMSoftTopmost())
                {
                    IntPtr otherHandle = WpfApp1.Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                    SendCopyMsg("RSV7SmartPenPenColor", otherHandle);
                }
                else if (CheckIQClassOneSoftTopmost())
                {
                    IntPtr otherHandle = WpfApp1.Win32Api.FindWindow(null, "KMS20SendReceiveCopyMsg");
                    SendCopyMsg("RSV7SmartPenPenColor", otherHandle);
                }
            }
            else
            {
                if (FoAnnotation != null && FoAnnotation.IsVisible)
                {
                    FoAnnotation.SetDrawAttributes();
                }
            }
        }

        /// <summary>
        /// Same detection order as Key1ClickOperate, but it selects the eraser instead of the pen
        /// colour.
        /// </summary>
        public void Key1LPOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(1, FsCap3);
                return;
            }

            FbBefIsK2Click = false;
            RSCloseUseTool();

            if (CheckRSSoftTopmost())
            {
                RSTopLoadEraser();
            }
            else if (CheckJSMSoftTopmost())
            {
                RSTopLoadEraserJsm();
            }
            else if (CheckIQClassOneSoftTopmost())
            {
                RSTopLoadEraserIQClassOne();
            }
            else
            {
                if (FoAnnotation != null && FoAnnotation.IsVisible)
                {
                    // Without a whiteboard, the eraser is applied to the overlay only while it is
                    // visible; a hidden or never-created overlay is left alone.
                    FoAnnotation.SetbtnEraserDown();
                }
            }
        }
        /// <summary>
        /// The click is not sent at once: a 50 ms timer sends it, and the flag set afterwards lets
        /// an immediately following Key2 double click be replayed as a mouse double click.
        /// </summary>
        public void Key2ClickOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(2, FsCap1);
                return;
            }

            System.Diagnostics.Debug.WriteLine("Find Key2ClickOperate 1");
            // DispatcherTimer binds to the dispatcher of the calling thread, so this handler must
            // run on a thread whose dispatcher is pumping, or the tick never fires.
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_SimulationMouseClick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            dispatcherTimer.Start();

            FbBefIsK2Click = true;
        }

        /// <summary>
        /// Shows the selected tool for as long as the button is held; Key2LPUpOperate hides it
        /// again.
        /// </summary>
        public void Key2LPDownOperate()//key2长按
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(2, FsCap3);
                return;
            }

            FbBefIsK2Click = false;
            if (m_bStartTool)
            {
                if (FiCurUseTool == Win32Api.SwitchTool.LightPen)//激光笔
                {
                    FoLaserPen.Show();
                }
                else if (FiCurUseTool == Win32Api.SwitchTool.SportLight)//聚光镜
                {
                    FoSportLight.Show();
                }
                else if (FiCurUseTool == Win32Api.SwitchTool.Magnifier)//放大镜
                {
                    // The magnifier is re-initialised at the current cursor position on every
                    // press, while the laser pen and spotlight reuse the state set when
                    // ReUseRSTool selected them.
                    System.Drawing.Point targetPoint = System.Windows.Forms.Cursor.Position;
                    FoMagnifier.InitTool(FoSmartPenSetting, targetPoint.X, targetPoint.Y);
                    FoMagnifier.Show();
                }
            }
        }
        /// <summary>
        /// Carries no test-mode check, so in key-test mode a long-press release still hides the
        /// current tool.
        /// </summary>
        public void Key2LPUpOperate()
        {

            FbBefIsK2Click = false;
            if (m_bStartTool)
            {
                if (FiCurUseTool == Win32Api.SwitchTool.LightPen)//激光笔
                {
                    FoLaserPen.Hide();
                }
                else if (FiCurUseTool == Win32Api.SwitchTool.SportLight)//聚光镜
                {
                    FoSportLight.Hide();
                }
                else if (FiCurUseTool == Win32Api.SwitchTool.Magnifier)//放大镜
                {
                    FoMagnifier.Hide();
                }
            }
        }
        /// <summary>
        /// Example: Key2 click followed by Key2 double click replays a double click at the cursor
        /// after 10 ms; a double click with no click before it cycles the tool when FsKey2DCOperate
        /// is "ModeChange", and otherwise does nothing.
        /// </summary>
        public void Key2DBClickOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(2, FsCap2);
                return;
            }

            if (FbBefIsK2Click)
            {
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_SimulationMouseDBClick);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                dispatcherTimer.Start();
                // Clearing the flag means a third gesture in a row falls back to the ModeChange
                // path.
                FbBefIsK2Click = false;
            }else if (FoSmartPenSetting.FsKey2DCOperate == "ModeChange")//双击、长按对调
            {
                ReUseRSTool();
            }

        }
        /// <summary>
        /// With "ReturnDesk" configured, closes any tool and sends Win+D after 10 ms; other
        /// settings only clear the click flag.
        /// </summary>
        public void Key3LPOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(3, FsCap3);
                return;
            }

            FbBefIsK2Click = false;
            if (FoSmartPenSetting.FsKey3LPOperate == "ReturnDesk")
            {
                RSCloseUseTool();
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_SimulationWind_D);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                dispatcherTimer.Start();
            }
        }
        /// <summary>
        /// Toggles a PowerPoint slide show: it first tells any detected whiteboard program to
        /// switch mode, then sends Esc when a show looks active, or focuses PowerPoint and sends
        /// Shift+F5 when none does.
        /// </summary>
        public void Key4LPOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(4, FsCap3);
                return;
            }

            FbBefIsK2Click = false;
            if (FoSmartPenSetting.FsKey4LPOperate == "PPTShow")
            {
                RSCloseUseTool();


                if (CheckRSSoftTopmost())
                {
                    WpfApp1.Win32Api.PostMessage(WpfApp1.Win32Api.FindWindow("TfrmReSent", "EBoard"), 2034, 188, 0);
                }
                else if (CheckJSMSoftTopmost())
                {
                    IntPtr otherHandle = WpfApp1.Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                    SendCopyMsg("RSV7SmartPenClassMode", otherHandle);
                }
                else if (CheckIQClassOneSoftTopmost())
                {
                    IntPtr otherHandle = WpfApp1.Win32Api.FindWindow(null, "KMS20SendReceiveCopyMsg");
                    SendCopyMsg("RSV7SmartPenClassMode", otherHandle);
                }

                // A show counts as running when a POWERPNT process has a main window title
                // containing the English or Chinese slide-show caption; the query runs only when
                // Count() enumerates it.
                IEnumerable<Process> powerPointProcs = from process in Process.GetProcesses()
                                                       where process.ProcessName.Equals("POWERPNT", StringComparison.OrdinalIgnoreCase) && (process.MainWindowTitle.ToLower().Contains("slide show") || process.MainWindowTitle.ToLower().Contains("幻灯片放映"))
                                                       select process;
                m_bPlayPPT = powerPointProcs.Count() > 0;
                // A window of class "screenClass" also counts as a running show; when found, it is
                // brought to the front so the Esc reaches it.
                IntPtr winPtr = FindWindow("screenClass", null);
                m_bPlayPPT = (winPtr != IntPtr.Zero) || m_bPlayPPT;
                if (m_bPlayPPT)
                {
                    if (winPtr != IntPtr.Zero)
                    {
                        SetForegroundWindow(winPtr);
                        System.Diagnostics.Debug.WriteLine("Find PPT Play Press");
                    }
                    System.Diagnostics.Debug.WriteLine("PPT On Play");
                    m_bPlayPPT = false;
                    DispatcherTimer dispatcherTimer1 = new DispatcherTimer();
                    dispatcherTimer1.Tick += new EventHandler(dispatcherTimer_SimulationEsc);
                    dispatcherTimer1.Interval = new TimeSpan(0, 0, 0, 0, 10);
                    dispatcherTimer1.Start();
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("PPT NOt On Play");

                    // Only the first POWERPNT process is focused; when none runs, Shift+F5 still
                    // goes to whatever window has focus.
                    Process[] localByName = Process.GetProcessesByName("POWERPNT");
                    if (localByName.Length > 0)
                    {
                        IntPtr pptHandle = localByName[0].MainWindowHandle;
                        if (pptHandle != IntPtr.Zero)
                        {
                            // 设置此窗体为活动窗体
                            SetForegroundWindow(pptHandle);
                            System.Diagnostics.Debug.WriteLine("Find PPT Press");
                        }

                    }
                    m_bPlayPPT = true;
                    DispatcherTimer dispatcherTimer1 = new DispatcherTimer();
                    dispatcherTimer1.Tick += new EventHandler(dispatcherTimer_SimulationShiftF5);
                    dispatcherTimer1.Interval = new TimeSpan(0, 0, 0, 0, 200);
                    // The Shift+F5 path waits 200 ms, longer than the 10 ms used for Esc.
                    dispatcherTimer1.Start();
                    System.Diagnostics.Debug.WriteLine("PPT Play");
                }
            }
        }

        /// <summary>
        /// In "Link" mode, opens the configured path only if File.Exists reports a file, so a
        /// folder or URL in FsKeyCLink is skipped; any exception is logged and swallowed. Any other
        /// setting takes a screenshot.
        /// </summary>
        public void KeyCClickOperate()
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(5,FsCap1);
                return;
            }

            FbBefIsK2Click = false;
            RSCloseUseTool();
            if (FoSmartPenSetting.FsKeyCClickOperate == "Link")
            {
                try
                {
                    if (File.Exists(FoSmartPenSetting.FsKeyCLink))
                    {
                        System.Diagnostics.Debug.WriteLine("KeyCClickOperate Link 1:" + FoSmartPenSetting.FsKeyCLink);
                        MyShellExecute(FoSmartPenSetting.FsKeyCLink,"");
                        System.Diagnostics.Debug.WriteLine("KeyCClickOperate Link 2");
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("KeyCClickOperate Link 3:" + ex);
                }
                
            }
            else
            {
                SaveImgToFilePath();
            }
        }

        /// <summary>
        /// Returns early without closing the tool when any whiteboard program is detected.
        /// Otherwise it closes the tool and toggles the annotation overlay: a visible overlay is
        /// closed, a hidden one is created if needed and shown with the pen selected.
        /// </summary>
        public void KeyCLPOperate()
        {

            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(5, FsCap3);
                return;
            }

            FbBefIsK2Click = false;
            if (CheckRSSoftTopmost())
            {
                return;
            }
            else if (CheckJSMSoftTopmost())
            {
                return;
            }
            else if (CheckIQClassOneSoftTopmost())
            {
                return;
            }
            else
            {
                RSCloseUseTool();
                if (FoSmartPenSetting.FsKeyCLPOperate == "PenDraw")
                {
                    if (FoAnnotation != null && FoAnnotation.IsVisible)
                    {
                        FoAnnotation.btnCloseAnotation_Click(null, null);
                    }
                    else
                    {
                        if (FoAnnotation == null)
                        {
                            FoAnnotation = new Magnifier.RSAnnotation();
                        }
                        if (!FoAnnotation.IsVisible)
                        {
                            // SetBackColor gets true for PenDraw and false for BlackBoard; the two
                            // branches differ only in this argument.
                            FoAnnotation.SetBackColor(true);
                            FoAnnotation.Show();
                            FoAnnotation.SetbtnPenDown();
                        }
                    }
                }
                else if (FoSmartPenSetting.FsKeyCLPOperate == "BlackBoard")
                {
                    if (FoAnnotation != null && FoAnnotation.IsVisible)
                    {
                        FoAnnotation.btnCloseAnotation_Click(null, null);
                    }
                    else
                    {
                        if (FoAnnotation == null)
                        {
                            FoAnnotation = new Magnifier.RSAnnotation();
                        }
                        if (!FoAnnotation.IsVisible)
                        {
                            FoAnnotation.SetBackColor(false);
                            FoAnnotation.Show();
                            FoAnnotation.SetbtnPenDown();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Apart from the test-mode report, it only clears the Key2 click flag.
        /// </summary>
        public void Key3ClickOperate()//搁置
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(3, FsCap1);
                return;
            }

            FbBefIsK2Click = false;
        }
        public void Key4ClickOperate()//搁置
        {
            if (SettingTestUDP.FbOnKeyTest)
            {
                SettingTestUDP.TestKey(4, FsCap1);
                return;
            }

            FbBefIsK2Click = false;
        }
        #region 按键模拟
        /// <summary>
        /// Each timer handler stops its timer before acting, so each DispatcherTimer created by the
        /// key handlers fires exactly once.
        /// </summary>
        private void dispatcherTimer_SimulationEsc(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            MouseKeyBoardSimulation.SimulateKeyboardEsc();
        }
        private void dispatcherTimer_SimulationShiftF5(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            MouseKeyBoardSimulation.SimulateShiftF5();
        }
        private void dispatcherTimer_SimulationWind_D(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            MouseKeyBoardSimulation.SimulateWin_D();
        }
        private void dispatcherTimer_SimulationMouseClick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            MouseKeyBoardSimulation.SimulateMouseClick();
        }
        private void dispatcherTimer_SimulationMouseDBClick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            MouseKeyBoardSimulation.SimulateMouseDBClick();
        }
        #endregion

        /// <summary>
        /// Uses the global setting in Magnifier.App.PublicValue rather than this instance's
        /// FoSmartPenSetting, and opens a new PromptWindow on each call.
        /// </summary>
        public void ShowMessage(string s)
        {
            if (Magnifier.App.PublicValue.FoSmartPenSetting.FbShowPromptWindow)
            {
                Magnifier.PromptWindow pw = new Magnifier.PromptWindow();
                pw.setString(s);
                pw.Show();
            }
        }

        #region PC通用软件
        /// <summary>
        /// 检测白板软件是否在最上层
        /// </summary>
        /// <returns></returns>
        public bool CheckJSMSoftTopmost()
        {
            // Returns true whenever a top-level window with this exact title exists, whatever its
            // z-order or focus.
            if (Win32Api.FindWindow(null, "SendReceiveCopyMsg") != new IntPtr(0))
            {
                return true;
            }
            return false;
        }
        public bool CheckIQClassOneSoftTopmost()
        {
            if (Win32Api.FindWindow(null, "KMS20SendReceiveCopyMsg") != new IntPtr(0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检测电子白板是否最上层
        /// </summary>
        /// <returns></returns>
        public bool CheckRSSoftTopmost()
        {
            // Matches by window class only, with any title.
            if (Win32Api.FindWindow("TMainToolfrm", null) != new IntPtr(0))
            {
                return true;
            }
            return false;
        }

        #region 白板软件
        /// <summary>
        /// PostMessage queues the command and returns without waiting for the whiteboard to handle
        /// it.
        /// </summary>
        private void RS_OpenWhiteBoard()
        {
            Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 2034, 33, 0);
            Debug.WriteLine("{0}", "MSG_START");
        }

        /// <summary>
        /// Sends the eraser command both as posted message 2034 and as a WM_COPYDATA string.
        /// </summary>
        private void RSTopLoadEraser()
        {
            Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 2034, 22, 0);
            IntPtr otherHandle = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
            SendCopyMsg("RSV7SmartPenEraser", otherHandle);
        }
        private void RSTopLoadEraserJsm()
        {
            IntPtr otherHandle = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
            SendCopyMsg("RSV7SmartPenEraser", otherHandle);
        }

        private void RSTopLoadEraserIQClassOne()
        {
            IntPtr otherHandle = Win32Api.FindWindow(null, "KMS20SendReceiveCopyMsg");
            SendCopyMsg("RSV7SmartPenEraser", otherHandle);
        }
        /// <summary>
        /// Acts only when the RS or JSM whiteboard is present and RSPenType is 1; the IQClassOne
        /// window is not checked here.
        /// </summary>
        public void RSSwitchToolAnnotaion()//笔绘线段、斜线的工具颜色变化
        {
            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
            {
                if (RSPenType == 1)
                {
                    //线
                    if (CheckRSSoftTopmost())
                    {
                        WpfApp1.Win32Api.PostMessage(WpfApp1.Win32Api.FindWindow("TfrmReSent", "EBoard"), 2034, 190, 0);
                    }
                    else
                    {
                        IntPtr otherHandle = WpfApp1.Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                        SendCopyMsg("RSV7SmartPenPenColor", otherHandle);
                    }
                }
            }
            else
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Title == "RSAnnotation")
                    {

                        return;

                    }
                }
            }
        }

        /// <summary>
        /// Same commands as the first branch of Key1ClickOperate, with no RSPenType condition and
        /// without the IQClassOne case.
        /// </summary>
        public void RSUseToolAnnotaion()//笔绘线段、斜线的工具颜色变化
        {
            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
            {
                if (CheckRSSoftTopmost())
                {
                    WpfApp1.Win32Api.PostMessage(WpfApp1.Win32Api.FindWindow("TfrmReSent", "EBoard"), 2034, 190, 0);
                }
                else
                {
                    IntPtr otherHandle = WpfApp1.Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                    SendCopyMsg("RSV7SmartPenPenColor", otherHandle);
                }
            }
        }
        #endregion
        #endregion
        #region 隐藏鼠标光标
        /// <summary>
        /// Replaces each listed system cursor ID with the blank cursor. A fresh handle is loaded
        /// before each SetSystemCursor because that call takes ownership of the handle and destroys
        /// it, so one handle cannot be reused. SetOrgCursor undoes all of it.
        /// </summary>
        private void HideCursor()
        {
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32512);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32513);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32514);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32515);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32516);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32640);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32641);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32643);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32644);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32645);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32646);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32648);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32649);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32650);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32651);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32647);
        }

        /// <summary>
        /// Builds the path from the application base directory, so CurNull.cur must ship in the res
        /// folder next to the executable.
        /// </summary>
        private void LoadCur()
        {
            String sPath = AppDomain.CurrentDomain.BaseDirectory;
            sPath += "\\res\\";
            sPath += @"CurNull.cur";
            m_curNull = Win32Api.LoadCursorFromFile(sPath);
        }
        /// <summary>
        /// SPI_SETCURSORS (87) reloads the system cursors from the user's settings, undoing
        /// HideCursor; flag 0x0002 broadcasts the change.
        /// </summary>
        private void SetOrgCursor()
        {
            Win32Api.SystemParametersInfo(87, 0, IntPtr.Zero, 0x0002);
        }
        #endregion
        /// <summary>
        /// Forwards the position only to the selected tool, and only while its window is visible; a
        /// hidden tool keeps its old position.
        /// </summary>
        public void MoveTool(double x, double y)
        {
            if (FiCurUseTool == Win32Api.SwitchTool.LightPen)//激光笔
            {
                if (FoLaserPen.IsVisible)
                {
                    FoLaserPen.MoveTool(x, y);
                }
            }
            if (FiCurUseTool == Win32Api.SwitchTool.Magnifier)//放大镜
            {
                if (FoMagnifier.IsVisible)
                {
                    FoMagnifier.MoveTool(x, y);
                }
            }
            if (FiCurUseTool == Win32Api.SwitchTool.SportLight)//聚光镜
            {
                if (FoSportLight.IsVisible)
                {
                    FoSportLight.MoveTool(x, y);
                }
            }
        }
        /// <summary>
        /// Only a visible selected tool is activated and focused.
        /// </summary>
        public void ActiveTool()
        {
            if (FiCurUseTool == Win32Api.SwitchTool.LightPen)//激光笔
            {
                if (FoLaserPen.IsVisible)
                {
                    FoLaserPen.Activate();
                    FoLaserPen.Focus();
                }
            }
            if (FiCurUseTool == Win32Api.SwitchTool.Magnifier)//放大镜
            {
                if (FoMagnifier.IsVisible)
                {
                    FoMagnifier.Activate();
                    FoMagnifier.Focus();
                }
            }
            if (FiCurUseTool == Win32Api.SwitchTool.SportLight)//聚光镜
            {
                if (FoSportLight.IsVisible)
                {
                    FoSportLight.Activate();
                    FoSportLight.Focus();
                }
            }
        }
        #region 使用工具
        /// <summary>
        /// Advances the tool cycle. It first hides or restores the cursor according to
        /// FbShowCursor, then makes m_hWnd topmost and stretches it over the whole virtual screen,
        /// and then moves to the next tool, hiding the other two windows.
        /// </summary>
        private void ReUseRSTool()
        {
            if (!FoSmartPenSetting.FbShowCursor)
            {
                HideCursor();
            }
            else
            {
                SetOrgCursor();
            }
            // Only the z-order changes here; MoveWindow sets the bounds next.
            Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
            // Example: a 1920-wide monitor to the left of a 1920-wide primary gives ox = -1920 and
            // srcw = 3840, so the window covers both monitors.
            Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);

            if (FiCurUseTool == Win32Api.SwitchTool.None)//无->激光笔
            {
                FoMagnifier.Hide();
                FoSportLight.Hide();
                FiCurUseTool = Win32Api.SwitchTool.LightPen;
                System.Drawing.Point targetPoint = System.Windows.Forms.Cursor.Position;
                FoLaserPen.Init(FoSmartPenSetting, targetPoint.X, targetPoint.Y);
                // The prompt text comes from the laser pen window's resources, so the keys must
                // resolve from that window.
                ShowMessage((string)FoLaserPen.FindResource("Setting.Title9"));
            }
            else if (FiCurUseTool == Win32Api.SwitchTool.LightPen)//激光笔->聚光镜
            {
                FoMagnifier.Hide();
                FoLaserPen.Hide();
                FiCurUseTool = Win32Api.SwitchTool.SportLight;
                System.Drawing.Point targetPoint = System.Windows.Forms.Cursor.Position;
                FoSportLight.InitTool(FoSmartPenSetting, targetPoint.X, targetPoint.Y);
                ShowMessage((string)FoLaserPen.FindResource("Setting.Title10"));
            }
            else if (FiCurUseTool == Win32Api.SwitchTool.SportLight)//聚光镜->放大镜
            {
                FoLaserPen.Hide();
                FoSportLight.Hide();
                FiCurUseTool = Win32Api.SwitchTool.Magnifier;
                System.Drawing.Point targetPoint = System.Windows.Forms.Cursor.Position;
                FoMagnifier.InitTool(FoSmartPenSetting, targetPoint.X, targetPoint.Y);
                ShowMessage((string)FoLaserPen.FindResource("Setting.Title11"));
            }
            else if (FiCurUseTool == Win32Api.SwitchTool.Magnifier)//放大镜->无
            {
                // Leaving the magnifier ends the cycle: RSCloseUseTool restores the cursor hidden
                // above and clears m_bStartTool, and the return skips setting it back to true.
                RSCloseUseTool();
                return;
            }
            m_bStartTool = true;
        }
        /// <summary>
        /// Restores the system cursors and hides all three tools whether or not a tool was active,
        /// so it can be called from any handler.
        /// </summary>
        private void RSCloseUseTool()
        {
            SetOrgCursor();
            FoSportLight.Hide();
            FoLaserPen.Hide();
            FoMagnifier.Hide();
            m_bStartTool = false;
            FiCurUseTool = Win32Api.SwitchTool.None;

        }
        #endregion

        /// <summary>
        /// 屏幕保存方法
        /// </summary>
        private void SaveImgToFilePath()
        {
            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 1");
            // D2 pads month and day to two digits, so month 3 and day 7 give 03 and 07 in the
            // folder name.
            string dateImg = string.Format("{0:D4}{1:D2}{2:D2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            string folderPath = m_strDosktopPath + "\\" + dateImg;
            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 2");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 3");
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(srcw, srch);

            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // Copies starting at the virtual screen's top-left (ox, oy) into bitmap position 0,0,
            // so monitors left of or above the primary land inside the image.
            g.CopyFromScreen(ox, oy, 0, 0, new System.Drawing.Size(srcw, srch));

            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 4");
            // The name has one-second resolution, so two screenshots taken within the same second
            // share a name and the second one overwrites the first.
            string saveFileName = string.Format("{0}\\{1:D4}{2:D2}{3:D2}{4:D2}{5:D2}{6:D2}.png", folderPath, System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 5");
            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath:" + saveFileName);
            bmp.Save(saveFileName);


            g.Dispose();
            bmp.Dispose();

            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 6");
            ShowMessage(Application.Current.FindResource("PromptScreenshot").ToString());
            System.Diagnostics.Debug.WriteLine("SaveImgToFilePath: 7");

            #region 释放空间
            // Full collection, then waiting for finalizers, then a second collection, so objects
            // released by finalizers are reclaimed as well.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            #endregion

        }
        #region 发送copyData消息
        /// <summary>
        /// cData is the byte length of the message in Encoding.Default plus one for the terminating
        /// null. Example: "RSV7SmartPenEraser" is 18 ASCII characters, so cData is 19. The dwData
        /// tag of 100 travels with every message.
        /// </summary>
        public void SendCopyMsg(string sMsg, IntPtr desHandle)
        {
            int iLength = System.Text.Encoding.Default.GetBytes(sMsg).Length;
            COPYDATASTRUCT myDataCopy = new COPYDATASTRUCT();
            myDataCopy.dwData = (IntPtr)(100);
            myDataCopy.lpData = sMsg;
            myDataCopy.cData = iLength + 1;
            SendMessage(desHandle, WM_COPYDATA, 0, ref myDataCopy);

        }
        #endregion

        #region 模拟鼠标点击
        /// <summary>
        /// Opens the file with the shell's "open" verb, shown normally, with no working directory;
        /// the returned value is not checked.
        /// </summary>
        public static void MyShellExecute(string s, string sParam)
        {
            ShellExecute(IntPtr.Zero, "open", s, sParam, "",ShowCommands.SW_SHOW);
        }

        /// <summary>
        /// Show-window codes passed to ShellExecute; the aliases share values, such as SW_NORMAL
        /// and SW_SHOWNORMAL both 1.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }

        /// <summary>
        /// Builds INPUT arrays for SendInput to synthesise keyboard and mouse events, and can also
        /// send a text command over UDP to a local listener.
        /// </summary>
        public static class MouseKeyBoardSimulation
        {
            /// <summary>
            /// type selects which union member is valid: INPUT_MOUSE reads mouseInput and
            /// INPUT_KEYBOARD reads keyboardInput.
            /// </summary>
            public struct INPUT  //Input structure
            {
                public int type;
                public INPUTUNION union;
            }
            /// <summary>
            /// Both members start at offset 0 to form a C-style union; MOUSEINPUT is the largest
            /// member, so the struct size matches the native INPUT that SendInput checks against
            /// cbSize.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct INPUTUNION
            {
                [FieldOffset(0)]
                public MOUSEINPUT mouseInput;
                [FieldOffset(0)]
                public KEYBDINPUT keyboardInput;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct MOUSEINPUT  //Mouse input structure
            {
                public int dx;
                public int dy;
                public int mouseData;
                public int dwFlags;
                public int time;
                public IntPtr dwExtraInfo;
            }
            /// <summary>
            /// Field order and widths follow the native KEYBDINPUT layout.
            /// </summary>
            public struct KEYBDINPUT
            {
                public UInt16 wVk;
                public UInt16 wScan;
                public UInt32 dwFlags;
                public UInt32 time;
                public IntPtr dwExtraInfo;
            }

            #region 	UdpSocket
            /// <summary>
            /// Replaced by a new client on every send, so this field holds whichever client was
            /// used last, and null before the first send.
            /// </summary>
            public static UdpClient udpClient;

            //用于监听服务的端口号
            public static int FiPort = 38900;
            public static string FsIP = "127.0.0.1";
            #endregion

            private const Int32 INPUT_MOUSE = 0;
            private const Int32 INPUT_KEYBOARD = 1;

            private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
            private const int MOUSEEVENTF_LEFTUP = 0x0004;


            /// <summary>
            /// A zero dwFlags value means key down; only KEYEVENTF_KEYUP marks a release.
            /// </summary>
            private const uint KEYEVENTF_KEYDOWN = 0;
            private const UInt32 KEYEVENTF_KEYUP = 0x0002;
            private const UInt16 VK_SHIFT = 0x10;
            private const UInt16 VK_F5 = 0x74;
            private const UInt16 VK_LWIN = 0x5B;
            private const UInt16 VK_D = 0x44;



            /// <summary>
            /// Returns how many events were inserted; the helpers below ignore it, so a blocked
            /// injection fails silently.
            /// </summary>
            [DllImport("user32.dll", SetLastError = true)]
            public static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);

            [DllImport("user32.dll")]
            public static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, int dwExtraInfo);

            public static void CreateUDP()
            {
            }

            public static void CloseUDP()
            {
            }

            /// <summary>
            /// Encodes the text as UTF-8 and sends it as one datagram on a new UdpClient, with no
            /// reply awaited; send errors are logged and swallowed, and the client is closed in
            /// finally.
            /// </summary>
            public static void SendMsgToServerDoSimulate(string sData)
            {
                try
                {
                    udpClient = new UdpClient();
                    byte[] sendBytes = System.Text.Encoding.UTF8.GetBytes(sData);
                    udpClient.Send(sendBytes, sendBytes.Length, FsIP, FiPort);
                    Debug.WriteLine("SendMsgToServerDoSimulate: 1");
                }
                catch (Exception e)
                {
                    Debug.WriteLine("SendMsgToServerDoSimulate: 3"+ e.Message);
                }
                finally
                {
                    udpClient.Close();
                    Debug.WriteLine("SendMsgToServerDoSimulate:4");
                }
                Debug.WriteLine("SendMsgToServerDoSimulate: 2");
            }

            /// <summary>
            /// dx and dy are 0 and no move flag is set, so the down/up pair clicks wherever the
            /// cursor already is.
            /// </summary>
            public static void SimulateMouseClick()
            {
                INPUT[] inputs = new INPUT[2];
                inputs[0] = new INPUT();
                inputs[0].type = INPUT_MOUSE;
                inputs[0].union.mouseInput.dx = 0;
                inputs[0].union.mouseInput.dy = 0;
                inputs[0].union.mouseInput.mouseData = 0;
                inputs[0].union.mouseInput.dwFlags = MOUSEEVENTF_LEFTDOWN;
                inputs[0].union.mouseInput.time = 0;
                inputs[0].union.mouseInput.dwExtraInfo = IntPtr.Zero;

                inputs[1] = new INPUT();
                inputs[1].type = INPUT_MOUSE;
                inputs[1].union.mouseInput.dx = 0;
                inputs[1].union.mouseInput.dy = 0;
                inputs[1].union.mouseInput.mouseData = 0;
                inputs[1].union.mouseInput.dwFlags = MOUSEEVENTF_LEFTUP;
                inputs[1].union.mouseInput.time = 0;
                inputs[1].union.mouseInput.dwExtraInfo = IntPtr.Zero;

                SendInput(2, inputs, Marshal.SizeOf(typeof(INPUT)));
            }
            /// <summary>
            /// Both click pairs go in one SendInput batch, so the four events are inserted back to
            /// back, close enough in time to register as a double click.
            /// </summary>
            public static void SimulateMouseDBClick()
            {
                INPUT[] inputs = new INPUT[4];
                inputs[0] = new INPUT();
                inputs[0].type = INPUT_MOUSE;
                inputs[0].union.mouseInput.dx = 0;
                inputs[0].union.mouseInput.dy = 0;
                inputs[0].union.mouseInput.mouseData = 0;
                inputs[0].union.mouseInput.dwFlags = MOUSEEVENTF_LEFTDOWN;
                inputs[0].union.mouseInput.time = 0;
                inputs[0].union.mouseInput.dwExtraInfo = IntPtr.Zero;

                inputs[1] = new INPUT();
                inputs[1].type = INPUT_MOUSE;
                inputs[1].union.mouseInput.dx = 0;
                inputs[1].union.mouseInput.dy = 0;
                inputs[1].union.mouseInput.mouseData = 0;
                inputs[1].union.mouseInput.dwFlags = MOUSEEVENTF_LEFTUP;
                inputs[1].union.mouseInput.time = 0;
                inputs[1].union.mouseInput.dwExtraInfo = IntPtr.Zero;

                inputs[2] = new INPUT();
                inputs[2].type = INPUT_MOUSE;
                inputs[2].union.mouseInput.dx = 0;
                inputs[2].union.mouseInput.dy = 0;
                inputs[2].union.mouseInput.mouseData = 0;
                inputs[2].union.mouseInput.dwFlags = MOUSEEVENTF_LEFTDOWN;
                inputs[2].union.mouseInput.time = 0;
                inputs[2].union.mouseInput.dwExtraInfo = IntPtr.Zero;

                inputs[3] = new INPUT();
                inputs[3].type = INPUT_MOUSE;
                inputs[3].union.mouseInput.dx = 0;
                inputs[3].union.mouseInput.dy = 0;
                inputs[3].union.mouseInput.mouseData = 0;
                inputs[3].union.mouseInput.dwFlags = MOUSEEVENTF_LEFTUP;
                inputs[3].union.mouseInput.time = 0;
                inputs[3].union.mouseInput.dwExtraInfo = IntPtr.Zero;

                SendInput(4, inputs, Marshal.SizeOf(typeof(INPUT)));
            }

            /// <summary>
            /// 模拟键盘精确点击键
            /// </summary>
            public static void SimulateKeyboardEsc()
            {

                // Key down then key up of Escape, sent as one batch so nothing interleaves between
                // them.
                INPUT[] inputs = new INPUT[2];

                // Press 'ESC' key
                inputs[0] = new INPUT();
                inputs[0].type = INPUT_KEYBOARD;
                inputs[0].union.keyboardInput.wVk = Win32Api.K_Escape; // virtual-key code for 'ESC'
                inputs[0].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[0].union.keyboardInput.dwFlags = KEYEVENTF_KEYDOWN;
                inputs[0].union.keyboardInput.time = 0;
                inputs[0].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                // Release 'ESC' key
                inputs[1] = new INPUT();
                inputs[1].type = INPUT_KEYBOARD;
                inputs[1].union.keyboardInput.wVk = Win32Api.K_Escape; // virtual-key code for 'ESC'
                inputs[1].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[1].union.keyboardInput.dwFlags = KEYEVENTF_KEYUP;
                inputs[1].union.keyboardInput.time = 0;
                inputs[1].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                SendInput(2, inputs, Marshal.SizeOf(typeof(INPUT)));
            }

            /// <summary>
            /// Shift is pressed first and released last, so F5 arrives while Shift is held.
            /// </summary>
            public static void SimulateShiftF5()
            {

                INPUT[] inputs = new INPUT[4];

                inputs[0] = new INPUT();
                inputs[0].type = INPUT_KEYBOARD;
                inputs[0].union.keyboardInput.wVk = VK_SHIFT; // virtual-key code for 'Shift'
                inputs[0].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[0].union.keyboardInput.dwFlags = KEYEVENTF_KEYDOWN;
                inputs[0].union.keyboardInput.time = 0;
                inputs[0].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                inputs[1] = new INPUT();
                inputs[1].type = INPUT_KEYBOARD;
                inputs[1].union.keyboardInput.wVk = VK_F5; // virtual-key code for 'F5'
                inputs[1].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[1].union.keyboardInput.dwFlags = KEYEVENTF_KEYDOWN;
                inputs[1].union.keyboardInput.time = 0;
                inputs[1].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                inputs[2] = new INPUT();
                inputs[2].type = INPUT_KEYBOARD;
                inputs[2].union.keyboardInput.wVk = VK_F5; // virtual-key code for 'F5'
                inputs[2].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[2].union.keyboardInput.dwFlags = KEYEVENTF_KEYUP;
                inputs[2].union.keyboardInput.time = 0;
                inputs[2].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                inputs[3] = new INPUT();
                inputs[3].type = INPUT_KEYBOARD;
                inputs[3].union.keyboardInput.wVk = VK_SHIFT; // virtual-key code for 'Shift'
                inputs[3].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[3].union.keyboardInput.dwFlags = KEYEVENTF_KEYUP;
                inputs[3].union.keyboardInput.time = 0;
                inputs[3].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                SendInput(4, inputs, Marshal.SizeOf(typeof(INPUT)));
            }

            /// <summary>
            /// Sends Win down, D down, Win up, D up in that order, so D is still down when Win is
            /// released.
            /// </summary>
            public static void SimulateWin_D()
            {

                INPUT[] inputs = new INPUT[4];

                inputs[0] = new INPUT();
                inputs[0].type = INPUT_KEYBOARD;
                inputs[0].union.keyboardInput.wVk = VK_LWIN; // virtual-key code for 'Win'
                inputs[0].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[0].union.keyboardInput.dwFlags = KEYEVENTF_KEYDOWN;
                inputs[0].union.keyboardInput.time = 0;
                inputs[0].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                inputs[1] = new INPUT();
                inputs[1].type = INPUT_KEYBOARD;
                inputs[1].union.keyboardInput.wVk = VK_D; // virtual-key code for 'D'
                inputs[1].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[1].union.keyboardInput.dwFlags = KEYEVENTF_KEYDOWN;
                inputs[1].union.keyboardInput.time = 0;
                inputs[1].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                inputs[2] = new INPUT();
                inputs[2].type = INPUT_KEYBOARD;
                inputs[2].union.keyboardInput.wVk = VK_LWIN; // virtual-key code for 'Win'
                inputs[2].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[2].union.keyboardInput.dwFlags = KEYEVENTF_KEYUP;
                inputs[2].union.keyboardInput.time = 0;
                inputs[2].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                inputs[3] = new INPUT();
                inputs[3].type = INPUT_KEYBOARD;
                inputs[3].union.keyboardInput.wVk = VK_D; // virtual-key code for 'D'
                inputs[3].union.keyboardInput.wScan = 0; // hardware scan code for key
                inputs[3].union.keyboardInput.dwFlags = KEYEVENTF_KEYUP;
                inputs[3].union.keyboardInput.time = 0;
                inputs[3].union.keyboardInput.dwExtraInfo = IntPtr.Zero;

                SendInput(4, inputs, Marshal.SizeOf(typeof(INPUT)));
            }
        }
        #endregion
    }


}
