/*
 * Runs a topmost overlay window that covers the whole virtual screen, draws laser-pen, spotlight
 * and magnifier tools at the cursor, takes screenshots and opens annotation windows in response to
 * a pen device. The constructor loads the XML settings, picks the tool and builds the tray icon.
 * SourceInitialized then probes USB for two devices, hooks window messages and installs global
 * low-level mouse and keyboard hooks, and Loaded shows the settings dialog and reads the DPI
 * scale. From then on, mouse moves redraw the single DrawingVisual, Ctrl+Shift+Alt letter
 * combinations tracked in the bPress flags start tool, screenshot and annotation actions, and
 * device arrival or removal updates RSPenType, m_bRegSoft and the tray. Many actions run later
 * through one-shot DispatcherTimers, and some become commands posted to an external window found
 * by class and title, or strings sent by WM_COPYDATA.
 */
using mgen_controlResizer;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Threading;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using WpfApp1;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using RSUsbDotNet;
using GarraRel.NewSetting;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Magnifier
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in InitNotifyIcon and only reconfigured afterwards; reSetNotifyIcon reads its
        /// Icon property, so this must exist before any icon update runs.
        /// </summary>
        private NotifyIcon notifyIcon; //任务栏图标
        public MagnifierShow MagnifierShowdlg; //放大镜显示类

        /// <summary>
        /// Handles returned by SetWindowsHookEx in SetHook; each hook callback passes its own
        /// handle to CallNextHookEx and UnHook releases both.
        /// </summary>
        private int hHook; //鼠标钩子句柄
        private int hKeyBoardHook;
        private Win32Api.HookProc MouseHookDelegate;   //鼠标钩子处理
        private Win32Api.HookProc KeyBoardHookDelegate;//键盘钩子处理
        /// <summary>
        /// Settings control shown modally in Window_Loaded and made visible again by Show and by
        /// the registered show message, with LoadSetting refreshing it before each showing.
        /// </summary>
        private GarraRel.NewSetting.SystemSetting setting = new SystemSetting();

        /// <summary>
        /// Zero until SourceInitialized; every SetWindowPos, MoveWindow, device registration and
        /// message hook in this class depends on it.
        /// </summary>
        private IntPtr m_hWnd;//当前的窗口句柄
        /// <summary>
        /// Index into Win32Api._1078softMessage, used only by RSUseToolAnnotaion for pen type 2.
        /// </summary>
        public int Cur_1078SwitchPenColorAndEraser;

        public int rsstate = 1; //笔的状态 1表示电容笔状态 2表示激光笔状态
        /// <summary>
        /// Read by resizer_Resize: 1 keeps Border_Show a circle, any other value resizes width and
        /// height separately.
        /// </summary>
        public int rsshape = 1; //图形的形状 1表示圆 2表示矩形
        /// <summary>
        /// 0 while no device is registered, 1 or 2 once one of the two devices is found at startup
        /// or arrives; most hotkeys and key combinations check it before acting.
        /// </summary>
        public int RSPenType;
        public int rstool;

        /// <summary>
        /// Snapshot of the virtual screen and its drawing surface, replaced on each SetimgBk call.
        /// </summary>
        private Graphics gpbk;
        private Bitmap btbk;

        ControlResizer resizer;

        /// <summary>
        /// Virtual-screen size and origin, read once when the window object is built; every
        /// MoveWindow, screenshot and coordinate conversion here uses these stored values,
        /// including the handler that runs on display changes.
        /// </summary>
        private int srcw = Win32Api.GetSystemMetrics(Win32Api.SM_CXVIRTUALSCREEN);
        private int srch = Win32Api.GetSystemMetrics(Win32Api.SM_CYVIRTUALSCREEN);
        private int ox = Win32Api.GetSystemMetrics(Win32Api.SM_XVIRTUALSCREEN);
        private int oy = Win32Api.GetSystemMetrics(Win32Api.SM_YVIRTUALSCREEN);

        /// <summary>
        /// Primary-screen size: both normalise mouse_event coordinates, and msrch also scales every
        /// tool size as size setting × msrch / 360.
        /// </summary>
        private int msrcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXSCREEN);
        private int msrch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYSCREEN);

        /// <summary>
        /// Set from the system DPI in Window_Loaded; the mouse hook and resizer divide or multiply
        /// by them to move between physical pixels and window units. ReUseRSTool and
        /// Key4PressRSTopLoadSportLight declare locals with the same names and leave these fields
        /// as they are.
        /// </summary>
        private float dpiScaleX = 1;//DPI比例 X方向
        private float dpiScaleY = 1;//DPI比例 Y方向

        /// <summary>
        /// Holds the active tool's geometry and brushes: InitTool sets it up, then the mouse hook
        /// and resizer_Resize reposition it with ToolMove before its path or brushes are read.
        /// </summary>
        private RSToolControl rsToolC = new RSToolControl();//约束框体

        bool bFilterShiftF5 = true;
        /// <summary>
        /// Cycle position (0, 1 or 2) for ReSetTool's combined modes; one counter serves every
        /// combined mode, so changing Key4P keeps the position reached so far.
        /// </summary>
        private int m_UsingToolid = 0;//表示当前激光笔和放大镜同时使用的情况下使用的哪个
        /// <summary>
        /// The mouse hook redraws only while this is true; set at the end of ReUseRSTool and
        /// Key4PressRSTopLoadSportLight, cleared by RSCloseUseTool and by hotkey 10118.
        /// </summary>
        private bool m_bStartTool = false;//表示笔启动工具了没
        /// <summary>
        /// Refreshed every 8 seconds by dispatcherTimer_RSWBRunningCheck; while true, Show returns
        /// without doing anything.
        /// </summary>
        private bool m_bRSWBISrun = false;//红笔精灵是否开启
        /// <summary>
        /// Set by ReUseRSTool when either external window exists; the mouse hook then draws the
        /// laser pen whatever SettingData.UsingTool holds, until RSCloseUseTool clears it.
        /// </summary>
        private bool m_bRSWBLoadLaserPen = false;//红笔精灵开启的情况下是不是加载了激光笔
        

        /// <summary>
        /// Queried only in SourceInitialized; later connection changes arrive through
        /// WM_DEVICECHANGE instead.
        /// </summary>
        RSUSBTool usb = new RSUSBTool();

        /// <summary>
        /// Capture folder under the desktop, resolved once in Window_Loaded; SaveImgToFilePath
        /// builds its daily subfolder beneath it.
        /// </summary>
        private string m_strDosktopPath;

        /// <summary>
        /// Toggled by UseTeachKey4C to alternate between two posted commands.
        /// </summary>
        private bool m_iPen = false;
        /// <summary>
        /// Set to 1 when a screenshot starts and back to 0 by dispatcherTimer_UseKey4P 500 ms
        /// later, so a second request inside that interval is dropped.
        /// </summary>
        private int m_ihotkeyM = 0;//0时表示能够按快捷键 1表示不能
        /// <summary>
        /// Also gates the keyboard hook entirely: while false, no key combination is handled.
        /// </summary>
        private bool m_bRegSoft = false; //表示三色笔是否连接 false表示没有被识别 true表示被识别
        /// <summary>
        /// The one annotation window shared by the annotation and black-screen paths; set to null
        /// whenever this class closes it or RSSetAnnotaionNull is called.
        /// </summary>
        private RSAnnotation m_rsAnnotation = null;
        /// <summary>
        /// Tool size in physical pixels; e.g. a size setting of 20 on a 1080-pixel-high primary
        /// screen gives 20 × 1080 / 360 = 60 (integer division).
        /// </summary>
        private int iToolW = 0;//表示当前欧使用工具的宽度
        private int iToolH = 0;//表示当前使用工具的高度

        const int WM_COPYDATA = 0x0004a;
        /// <summary>
        /// Reopened with RenderOpen for every redraw; each RenderOpen replaces everything drawn
        /// before on m_drawingVisual, and nothing appears until Close is called.
        /// </summary>
        private DrawingContext m_Visualdc = null;
        /// <summary>
        /// The window's only reported visual child (see VisualChildrenCount); every tool drawing
        /// goes here.
        /// </summary>
        private DrawingVisual m_drawingVisual = new DrawingVisual();

        #region 批注时是否处理驱动传来的按键
        /// <summary>
        /// Cleared by the mouse hook on a left-button press while an annotation window exists and
        /// set again on release, so the keyboard hook ignores combinations while drawing.
        /// </summary>
        private bool m_bUseDriver = true; //true 表示使用驱动传的鼠标 false表示使用本身的鼠标
        #endregion
        #region 屏蔽鼠标的相关参数
        /// <summary>
        /// Blank cursor handle loaded from res\CurNull.cur beside the executable; HideCursor
        /// reloads it before each use.
        /// </summary>
        private IntPtr m_curNull;
        #endregion

        #region 松键问题
        /// <summary>
        /// Extra key that ForceKeyUp releases after Ctrl, Alt and Shift.
        /// </summary>
        private int m_ForceUpKeyValue; //强制弹起的键
        #endregion

        #region 自定义消息
        /// <summary>
        /// Message ID obtained in Window_Loaded by registering the name RSBoardPenForm;
        /// RegisterWindowMessage returns the same ID to any process registering that name, so
        /// another program can post it to bring up the settings.
        /// </summary>
        private int WM_SHOWWINDOW_MSG = 0;
        #endregion

        #region 模拟键盘按键处理
        /// <summary>
        /// Modifier state seen by the keyboard hook: each flag is set on its modifier's key-down,
        /// and all are cleared together by any key-up and by any key-down the switch does not list.
        /// </summary>
        private bool bPressCtrl = false;
        private bool bPressAlt = false;
        private bool bPressShift = false;
        private bool bPressKey = false;
        /// <summary>
        /// Latch for the J combination: once set, Key3P does not run again until an M key-down with
        /// pen type 1 clears it.
        /// </summary>
        private bool bPressKey3 = false;

        /// <summary>
        /// Virtual key pressed by dispatcherTimer_UseKeyDownUp; it is read when the timer fires, so
        /// the last value stored before the tick is the one sent.
        /// </summary>
        private int m_iUseKeyDownUp; //表示模拟上下弹起的键

        /// <summary>
        /// Synchronous send: returns only after the target has handled the message, so the
        /// marshalled string stays valid while the receiver reads it.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hwnd, int msg, int wParam, ref COPYDATASTRUCT IParam);
        #endregion
        private bool m_bPlayPPT = false;//标记当前WPS是否是已经播放过了定制模式
        /// <summary>
        /// Field order matches the Win32 COPYDATASTRUCT; lpData is marshalled as a NUL-terminated
        /// ANSI string, so cData must count ANSI bytes plus the terminator.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        /// <summary>
        /// Switch key that dispatcherTimer_UseKeyRun passes to UseRSKeyFun when it fires.
        /// </summary>
        private Win32Api.SwitchKey m_DelayUserKey;

        /// <summary>
        /// Frees the GDI bitmap that Bitmap.GetHbitmap creates in SetimgBk.
        /// </summary>
        [DllImport("gdi32")]
        static extern int DeleteObject(IntPtr o);
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // ReSetTool and InitNotifyIcon below read SettingData, so the stored XML settings are
            // loaded first.
            RSToolXmlClass.RSXmlRead();
            
            SettingData.bRunGarneBexNaviation = false;
            SettingData.SetResourceDictionary(this.Resources);//资源的使用
            SettingData.SetLanguage();

            // Device probing, message hooks and input hooks wait for SourceInitialized, the first
            // point where the window handle exists.
            this.SourceInitialized += new System.EventHandler(this.MainWindow_SourceInitialized);
            // Chooses SettingData.UsingTool from Key4P without showing anything; with buse false,
            // ReUseRSTool is skipped.
            ReSetTool(false);
            // RSPenType is still 0 and m_bRegSoft false here, so the tray starts with only the
            // exit item and the disconnected icon; SourceInitialized rebuilds it if a device is
            // found.
            InitNotifyIcon();
            // 须将绘画的visual对象关联到可视化树中
            this.AddVisualChild(m_drawingVisual);

            // Loads the blank cursor once at construction; HideCursor loads it again before each
            // use.
            LoadCur();
        }
        /// <summary>
        /// Reports the DrawingVisual as the window's single visual child; GetVisualChild must agree
        /// with this count.
        /// </summary>
        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index)
        {
            // Index 0 is the only valid index because the count above is 1; any other index
            // throws.
            if (index == 0) return m_drawingVisual;
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Builds the path from the application base directory plus res\CurNull.cur and loads it
        /// with LoadCursorFromFile, overwriting m_curNull each time.
        /// </summary>
        private void LoadCur()
        {
            string pt = AppDomain.CurrentDomain.BaseDirectory;
            pt += "\\res\\";
            pt += "CurNull.cur";
            m_curNull = Win32Api.LoadCursorFromFile(pt);
            
        }
        /// <summary>
        /// Replaces each listed standard system cursor with the blank cursor. SetSystemCursor takes
        /// ownership of the handle it is given and destroys it, so LoadCur runs before every call
        /// to supply a fresh handle; the SystemParametersInfo call that closing code makes with
        /// action 87 brings the normal cursors back.
        /// </summary>
        private void HideCursor()
        {
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32512u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32513u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32514u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32515u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32516u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32640u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32641u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32643u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32644u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32645u);
            LoadCur(); 
            Win32Api.SetSystemCursor(m_curNull, 32646u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32648u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32649u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32650u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32651u);
            LoadCur();
            Win32Api.SetSystemCursor(m_curNull, 32647u);
        }

        private void CheckFirstRun()
        {
        }

        /// <summary>
        /// Rebuilds tooltip, balloon, context menu and icon for the current RSPenType on the
        /// existing NotifyIcon. Pen type 1 gets settings, prompt toggle, cursor toggle and exit;
        /// types 2 and 0, and the case where an external window exists, get exit only, and that
        /// last case shows no balloon. Each branch ends by setting the icon from m_bRegSoft, so
        /// callers should update m_bRegSoft first when it changes.
        /// </summary>
        private void ModifyNotifyIcon()
        {
            if (!CheckRSSoftTopmost() && !CheckJSMSoftTopmost())
            {
                //标准笔
                if (RSPenType == 1)
                {
                    notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.ShowBalloonTip(2000);//时间为2秒
                    notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.Visible = true;
                    System.Windows.Forms.MenuItem setItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TraySetting"));
                    setItem.Click += new System.EventHandler(Show);
                    System.Windows.Forms.MenuItem hideItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayShowPrompt"));
                    // Check marks mirror the stored settings, so Hide and Showcur toggle from the
                    // state actually saved.
                    if (SettingData.ifShowPromptWindow == 1)
                    {
                        hideItem.Checked = true;
                    }
                    else
                    {
                        hideItem.Checked = false;
                    }
                    hideItem.Click += new System.EventHandler(Hide);


                    System.Windows.Forms.MenuItem showcur = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayShowCursor"));
                    if (SettingData.ifusingToolShowCursor == 1)
                    {
                        showcur.Checked = true;
                    }
                    else
                    {
                        showcur.Checked = false;
                    }
                    showcur.Click += new System.EventHandler(Showcur);

                    System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                    closeItem.Click += new System.EventHandler(Close);
                    System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { setItem, hideItem, showcur, closeItem };
                    // The previous ContextMenu is replaced as a whole, so items from earlier
                    // rebuilds no longer appear.
                    notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);
                    //单击notifyIcon显示setForm窗口
                    // Removed first, so repeated rebuilds keep a single handler.
                    notifyIcon.MouseClick -= NotifyIcon_MouseClick;
                    notifyIcon.MouseClick += NotifyIcon_MouseClick;
                    if (m_bRegSoft)
                    {
                        reSetNotifyIcon(true);
                    }
                    else
                    {
                        reSetNotifyIcon(false);
                    }
                }
                else if (RSPenType == 2) //激光笔
                {
                    notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.ShowBalloonTip(2000);//时间为2秒
                    notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.Visible = true;

                    System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                    closeItem.Click += new System.EventHandler(Close);

                    System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { closeItem };
                    notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

                    if (m_bRegSoft)
                    {
                        reSetNotifyIcon(true);
                    }
                    else
                    {
                        reSetNotifyIcon(false);
                    }
                }
                else
                {
                    notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.ShowBalloonTip(2000);//时间为2秒
                    notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.Visible = true;

                    System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                    closeItem.Click += new System.EventHandler(Close);

                    System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { closeItem };
                    notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

                    if (m_bRegSoft)
                    {
                        reSetNotifyIcon(true);
                    }
                    else
                    {
                        reSetNotifyIcon(false);
                    }
                }
            }
            else
            {
                // This branch only updates the tooltip and menu; no balloon is shown.
                notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");

                notifyIcon.Visible = true;
                System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                closeItem.Click += new System.EventHandler(Close);

                System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { closeItem };
                notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

                if (m_bRegSoft)
                {
                    reSetNotifyIcon(true);
                }
                else
                {
                    reSetNotifyIcon(false);
                }
            }
        }

        /// <summary>
        /// 初始化通知栏图标
        /// </summary>
        private void InitNotifyIcon()
        {
            // Same branching as ModifyNotifyIcon, but every branch creates the NotifyIcon itself,
            // so notifyIcon is non-null once this returns.
            if (!CheckRSSoftTopmost() && !CheckJSMSoftTopmost())
            {
                //标准笔
                if (RSPenType == 1)
                {
                    notifyIcon = new NotifyIcon();
                    notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.ShowBalloonTip(2000);//时间为2秒
                    notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.Visible = true;
                    System.Windows.Forms.MenuItem setItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TraySetting"));
                    setItem.Click += new System.EventHandler(Show);
                    System.Windows.Forms.MenuItem hideItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayShowPrompt"));
                    if (SettingData.ifShowPromptWindow == 1)
                    {
                        hideItem.Checked = true;
                    }
                    else
                    {
                        hideItem.Checked = false;
                    }
                    hideItem.Click += new System.EventHandler(Hide);


                    System.Windows.Forms.MenuItem showcur = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayShowCursor"));
                    if (SettingData.ifusingToolShowCursor == 1)
                    {
                        showcur.Checked = true;
                    }
                    else
                    {
                        showcur.Checked = false;
                    }
                    showcur.Click += new System.EventHandler(Showcur);

                    System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                    closeItem.Click += new System.EventHandler(Close);
                    System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { setItem, hideItem, showcur, closeItem };
                    notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);
                    //单击notifyIcon显示setForm窗口
                    notifyIcon.MouseClick += (o, e) =>
                    {
                        // Only left clicks open the settings; right clicks are left to the context
                        // menu.
                        if (e.Button == MouseButtons.Left)
                        {
                            Show(o, e);
                        }
                    };

                    if (m_bRegSoft)
                    {
                        reSetNotifyIcon(true);
                    }
                    else
                    {
                        reSetNotifyIcon(false);
                    }
                }
                else if (RSPenType == 2) //激光笔
                {
                    notifyIcon = new NotifyIcon();
                    notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.ShowBalloonTip(2000);//时间为2秒
                    notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.Visible = true;

                    System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                    closeItem.Click += new System.EventHandler(Close);

                    System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { closeItem };
                    notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

                    if (m_bRegSoft)
                    {
                        reSetNotifyIcon(true);
                    }
                    else
                    {
                        reSetNotifyIcon(false);
                    }
                }
                else
                {
                    notifyIcon = new NotifyIcon();
                    notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.ShowBalloonTip(2000);//时间为2秒
                    notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                    notifyIcon.Visible = true;

                    System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                    closeItem.Click += new System.EventHandler(Close);

                    System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { closeItem };
                    notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

                    if (m_bRegSoft)
                    {
                        reSetNotifyIcon(true);
                    }
                    else
                    {
                        reSetNotifyIcon(false);
                    }
                }
            }
            else
            {
                notifyIcon = new NotifyIcon();
                notifyIcon.BalloonTipText = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                notifyIcon.ShowBalloonTip(2000);//时间为2秒
                notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayTipText");
                notifyIcon.Visible = true;
                System.Windows.Forms.MenuItem closeItem = new System.Windows.Forms.MenuItem((string)System.Windows.Application.Current.FindResource("TrayExit"));
                closeItem.Click += new System.EventHandler(Close);

                System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { closeItem };
                notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

                if (m_bRegSoft)
                {
                    reSetNotifyIcon(true);
                }
                else
                {
                    reSetNotifyIcon(false);
                }
            }
        }
        /// <summary>
        /// Named handler so ModifyNotifyIcon can detach it before attaching it again.
        /// </summary>
        private void NotifyIcon_MouseClick(object o, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Show(o, e);
            }
        }
        /// <summary>
        /// 显示setForm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Show(object sender, EventArgs e)
        {
            // While an external window exists, the settings are not shown at all.
            if (m_bRSWBISrun)
            {
                return;
            }
            if (RSPenType == 1)
            {

                ShowInTaskbar = false;
                // Pinned topmost first, then stretched over the whole virtual screen so the
                // settings control overlays every monitor.
                Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
                Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);
                setting.LoadSetting();
                setting.Visibility = Visibility.Visible;
            }

            #region 强制隐藏精灵
            // Cleared whenever the external-window check passes, for any RSPenType.
            SettingData.bRunGarneBexNaviation = false;
            #endregion
        }
        /// <summary>
        /// Toggles the menu check and SettingData.ifShowPromptWindow together and saves
        /// immediately; that flag decides whether SaveImgToFilePath and RegRSWriteBoardSoft open a
        /// PromptWindow.
        /// </summary>
        private void Hide(object sender, EventArgs e)
        {
            if (((System.Windows.Forms.MenuItem)sender).Checked)
            {
                ((System.Windows.Forms.MenuItem)sender).Checked = false;
                SettingData.ifShowPromptWindow = 0;
            }
            else
            { 
                ((System.Windows.Forms.MenuItem)sender).Checked = true;
                SettingData.ifShowPromptWindow = 1;
            }
            RSToolXmlClass.RSXmlWrite();
        }
        /// <summary>
        /// Same toggle for ifusingToolShowCursor: while it is 0, starting a tool hides the system
        /// cursors and closing one restores them.
        /// </summary>
        private void Showcur(object sender, EventArgs e)
        {
            if (((System.Windows.Forms.MenuItem)sender).Checked)
            {
                ((System.Windows.Forms.MenuItem)sender).Checked = false;
                SettingData.ifusingToolShowCursor = 0;
            }
            else
            {
                ((System.Windows.Forms.MenuItem)sender).Checked = true;
                SettingData.ifusingToolShowCursor = 1;
            }
            RSToolXmlClass.RSXmlWrite();
        }
        /// <summary>
        /// 关闭RS智能双屏触控程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close(object sender, EventArgs e)
        {
            // Shuts down the whole application rather than closing only this window.
            System.Windows.Application.Current.Shutdown();
        }
        /// <summary>
        /// 设置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The handle exists only from this event on; everything below needs it.
            m_hWnd = new WindowInteropHelper(this).Handle;
            Win32Api.RegDevice(m_hWnd);
            #region 标记写是否连接到机器
            // The two devices are probed in order and only the first found is used.
            if (usb.FindDevice(0x1077, 0x1314))
            {
                RSPenType = 1;

                // The icon is set before m_bRegSoft changes; ModifyNotifyIcon below sets it again
                // from m_bRegSoft, which is true by then.
                reSetNotifyIcon(true);
                m_bRegSoft = true;
                // Ticks every second until the external window is found, then posts the connection
                // state to it once; dispatcherTimer_USBCheck stops the timer only after finding
                // that window.
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_USBCheck);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
                dispatcherTimer.Start();
                ModifyNotifyIcon();
                CheckFirstRun();
            }
            else if (usb.FindDevice(0x1078, 0x1314))
            {
                RSPenType = 2;

                reSetNotifyIcon(true);
                m_bRegSoft = true;
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_USBCheck);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
                dispatcherTimer.Start();
                
                ModifyNotifyIcon();
            }
            #endregion
            // Routes this window's messages (display change, hotkeys, device changes, the
            // registered show message) to WpfHandleWinowMsg.
            HwndSource.FromHwnd(m_hWnd).AddHook(new HwndSourceHook(WpfHandleWinowMsg));

            //设置键盘钩子等
            SetHook();


            // Every 8 seconds, rechecks whether an external window exists and rebuilds the tray
            // menu when that changes.
            DispatcherTimer timerCheck = new DispatcherTimer();
            timerCheck.Tick += new EventHandler(dispatcherTimer_RSWBRunningCheck);
            timerCheck.Interval = new TimeSpan(0, 0, 0, 8);
            timerCheck.Start();
        }
        /// <summary>
        /// Snapshots the whole virtual screen and uses it as the window background. CopyFromScreen
        /// starts at (ox, oy), so with a monitor left of the primary (ox negative) the image still
        /// begins at the leftmost pixel. GetHbitmap creates a GDI bitmap owned by the caller; after
        /// CreateBitmapSourceFromHBitmap has copied it, DeleteObject frees it.
        /// </summary>
        public void SetimgBk()
        {
            btbk = new Bitmap(srcw, srch);
            gpbk = Graphics.FromImage(btbk);
            gpbk.CopyFromScreen(ox, oy, 0, 0, btbk.Size);

            IntPtr ihBitmap = btbk.GetHbitmap();
            System.Windows.Media.Imaging.BitmapSource bmpBackground;

            bmpBackground = Imaging.CreateBitmapSourceFromHBitmap(ihBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(ihBitmap);

            Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);
            ImageBrush b = new ImageBrush();
            b.ImageSource = bmpBackground;
            this.Background = b;
        }

        #region 开启的定时器
        /// <summary>
        /// One-shot: like the other timer handlers here, it stops its own timer after the first
        /// tick.
        /// </summary>
        private void dispatcherTimer_UseKeyRun(object sender, EventArgs e)
        {
            // Skipped while bRunGarneBexNaviation is set.
            if (!SettingData.bRunGarneBexNaviation)
            {
                UseRSKeyFun(m_DelayUserKey);
            }
            ((DispatcherTimer)sender).Stop();
        }
        /// <summary>
        /// Sends two left clicks 50 ms apart at the current cursor position. With
        /// MOUSEEVENTF_ABSOLUTE, mouse_event takes 0–65535 across the primary screen, e.g. x = 960
        /// on a 1920-pixel width gives 960 × 65535 / 1920 = 32767. The Sleep blocks the UI thread
        /// for those 50 ms.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            Win32Api.POINT lpPoint = new Win32Api.POINT();
            Win32Api.GetCursorPos(out lpPoint);
            int dx = (lpPoint.X) * 65535 / msrcw;
            int dy = (lpPoint.Y) * 65535 / msrch;
            Win32Api.mouse_event(Win32Api.MOUSEEVENTF_ABSOLUTE | Win32Api.MOUSEEVENTF_MOVE | Win32Api.MOUSEEVENTF_LEFTDOWN, dx, dy, 0, 0);
            Win32Api.mouse_event(Win32Api.MOUSEEVENTF_ABSOLUTE | Win32Api.MOUSEEVENTF_MOVE | Win32Api.MOUSEEVENTF_LEFTUP, dx, dy, 0, 0);
            Thread.Sleep(50);
            Win32Api.mouse_event(Win32Api.MOUSEEVENTF_ABSOLUTE | Win32Api.MOUSEEVENTF_MOVE | Win32Api.MOUSEEVENTF_LEFTDOWN, dx, dy, 0, 0);
            Win32Api.mouse_event(Win32Api.MOUSEEVENTF_ABSOLUTE | Win32Api.MOUSEEVENTF_MOVE | Win32Api.MOUSEEVENTF_LEFTUP, dx, dy, 0, 0);

            ((DispatcherTimer)sender).Stop();
        }
        /// <summary>
        /// Hides the overlay after the delay chosen by the caller, 500 ms for hotkey 10116.
        /// </summary>
        private void dispatcherTimer_Hide(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            ((DispatcherTimer)sender).Stop();
        }

        /// <summary>
        /// Runs Key2P 500 ms after hotkey 10115, on the UI thread instead of inside the message
        /// handler.
        /// </summary>
        private void dispatcherTimer_UseKey2P(object sender, EventArgs e)
        {
            UseRSKeyFun(Win32Api.SwitchKey.Key2P);
            ((DispatcherTimer)sender).Stop();
        }
        /// <summary>
        /// Ends the screenshot lock, so the next screenshot request is accepted.
        /// </summary>
        private void dispatcherTimer_UseKey4P(object sender, EventArgs e)
        {
            m_ihotkeyM = 0;
            ((DispatcherTimer)sender).Stop();
        }
        private void dispatcherTimer_UseKeyUp(object sender, EventArgs e)
        {
            ForceKeyUp();
            ((DispatcherTimer)sender).Stop();
        }
        /// <summary>
        /// Synthesises Shift+F5: both keys down, 50 ms on the UI thread, then release in reverse
        /// order so Shift is still held when F5 comes up.
        /// </summary>
        private void dispatcherTimer_Shift_f5(object sender, EventArgs e)
        {
            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_SHIFT, 0, 0, 0);
            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_F5, 0, 0, 0);

            Thread.Sleep(50);

            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_F5, 0, Win32Api.KEYEVENTF_KEYUP, 0);
            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_SHIFT, 0, Win32Api.KEYEVENTF_KEYUP, 0);

            ((DispatcherTimer)sender).Stop();
        }
        /// <summary>
        /// Presses and releases m_iUseKeyDownUp with 50 ms between, blocking the UI thread
        /// meanwhile.
        /// </summary>
        private void dispatcherTimer_UseKeyDownUp(object sender, EventArgs e)
        {
            Win32Api.keybd_event((byte)m_iUseKeyDownUp, 0, 0, 0);
            Thread.Sleep(50);

            Win32Api.keybd_event((byte)m_iUseKeyDownUp, 0, Win32Api.KEYEVENTF_KEYUP, 0);
            ((DispatcherTimer)sender).Stop();
        }
        /// <summary>
        /// Posts the connect or disconnect command according to m_bRegSoft, but only once the
        /// external window is found; until then the timer keeps ticking every second.
        /// </summary>
        private void dispatcherTimer_USBCheck(object sender, EventArgs e)
        {
            IntPtr hwindow = Win32Api.FindWindow("TfrmReSent", "EBoard");
            if (hwindow != IntPtr.Zero)
            {
                if (m_bRegSoft)
                {

                    Win32Api.PostMessage(hwindow, 0x07f2, 250, 0x911);  //红笔触控精灵提供
                }
                else
                {
                    Win32Api.PostMessage(hwindow, 0x07f2, 0, 0x119);//关闭并设置节点
                }
                ((DispatcherTimer)sender).Stop();
            }
        }

        /// <summary>
        /// Comparing with the previous state keeps the tray menu from being rebuilt on every tick;
        /// the first tick after startup rebuilds it only if an external window already exists.
        /// </summary>
        private void dispatcherTimer_RSWBRunningCheck(object sender, EventArgs e)
        {
            bool bRun = CheckRSSoftTopmost() || CheckJSMSoftTopmost();
            if (bRun != m_bRSWBISrun)
            {
                ModifyNotifyIcon();
            }
            m_bRSWBISrun = bRun;
        }
        private void dispatcherTimer_ThisHide(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            ((DispatcherTimer)sender).Stop();
        }
        #endregion


        /// <summary>
        /// 窗口消息
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        public IntPtr WpfHandleWinowMsg(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Handles the registered show message, display changes, hotkeys and device changes;
            // handled is never set and zero is returned, so every message still reaches WPF's own
            // processing.
            if (msg == WM_SHOWWINDOW_MSG)
            {
                Win32Api.OutputDebugString("show");
                // lParam 1 asks for the settings (pen type 1 only); any other value only clears
                // the flag below.
                if (((int)lParam) == 1)
                {
                    #region
                    //标准笔
                    if (RSPenType == 1)
                    {
                        Win32Api.OutputDebugString("show1");
                        ShowInTaskbar = false;
                        Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
                        Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);
                        setting.LoadSetting();
                        setting.Visibility = Visibility.Visible;
                    }
                    #endregion
                }
                //隐藏了精灵后避免再次显示
                SettingData.bRunGarneBexNaviation = false;
            }
            else if (msg == 0x02e0)
            {
                //处理当disply_DEVICE改变时消息
                Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
                // Re-pins and re-stretches the window using the virtual-screen size stored at
                // construction.
                Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);
            }
            switch (msg)
            {
                case Win32Api.WM_PAINT:      //重画
                    break;

                case Win32Api.WM_DESTROY:    //关闭窗口的动作
                    break;

                // wParam carries the ID passed to RegisterHotKey in RegHotKey; each ID below ends
                // with break, so at most one branch runs.
                case Win32Api.WM_HOTKEY: //热键
                    //这里的wParam是热键的标识符

                    if (wParam.ToInt32() == 10115)//开启或重置当前设置好的工具 4P
                    {
                        //如果是激光笔则不允许使用
                        if (RSPenType == 1)
                        {
                            // Key2P runs 500 ms later from a timer, not inside this message.
                            DispatcherTimer dispatcherTimer = new DispatcherTimer();
                            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_UseKey2P);
                            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                            dispatcherTimer.Start();
                        }

                        break;
                    }


                    if (wParam.ToInt32() == 10116)//切换选中的工具
                    {
                        //如果是激光笔则不允许使用
                        if (RSPenType == 1)
                        {
                            // A single tool or None in Key4P has nothing to cycle, so the hotkey
                            // synthesises a double click 100 ms later. Combined modes advance the
                            // cycle in ReSetTool, which also shows the selected tool, and the
                            // window is hidden again 500 ms after.
                            if (SettingData.Key4P == Win32Api.SwitchTool.None || SettingData.Key4P == Win32Api.SwitchTool.LightPen
                                || SettingData.Key4P == Win32Api.SwitchTool.Magnifier || SettingData.Key4P == Win32Api.SwitchTool.SportLight)
                            {
                                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                                dispatcherTimer.Start();
                            }
                            else
                            {
                                ReSetTool();

                                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Hide);
                                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                                dispatcherTimer.Start();
                            }
                        }
                        break;
                    }

                    if (wParam.ToInt32() == 10117)//重新使用当前工具
                    {
                        //如果是激光笔则不允许使用
                        if (RSPenType == 1)
                        {
                            // With no tool configured the hotkey is ignored.
                            if (SettingData.Key4P == Win32Api.SwitchTool.None)
                            {
                                break;
                            }

                            ReUseRSTool();
                            m_bStartTool = true;
                            #region 可选区域 隐藏鼠标设备
                            if (SettingData.ifusingToolShowCursor == 0)  //隐藏鼠标
                            {
                                HideCursor();
                            }
                            #endregion
                        }
                        break;
                    }

                    if (wParam.ToInt32() == 10118)//关闭当前工具
                    {
                        //如果是激光笔则不允许使用
                        if (RSPenType == 1)
                        {

                            if (SettingData.Key4P == Win32Api.SwitchTool.None)
                            {
                                break;
                            }
                            #region 可选区域 隐藏鼠标设备
                            // Hides the overlay without going through RSCloseUseTool, so
                            // m_bRSWBLoadLaserPen and the last drawing stay as they were.
                            m_bStartTool = false;
                            this.Visibility = Visibility.Hidden;
                            if (SettingData.ifusingToolShowCursor == 0)  //恢复鼠标
                            {
                                Win32Api.SystemParametersInfo(87, 0, IntPtr.Zero, 0x0002);
                            }
                            #endregion
                        }
                        break;
                    }

                    if (wParam.ToInt32() == 10119)//批注截图
                    {
                        //如果是激光笔则不允许使用
                        if (RSPenType == 1)
                        {
                            // The m_ihotkeyM lock turns repeated presses within 500 ms into one
                            // screenshot.
                            if (m_ihotkeyM == 0)
                            {
                                m_ihotkeyM = m_ihotkeyM + 1;
                                SaveImgToFilePath();
                                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_UseKey4P);
                                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                                dispatcherTimer.Start();
                            }
                        }
                        break;
                    }
                    break;

                case Win32Api.WM_DEVICECHANGE:// 0x0219:
                    {
                        // Only notifications that carry a structure are examined; other
                        // WM_DEVICECHANGE events are ignored.
                        if (lParam != IntPtr.Zero)
                        {

                            String iq1314Cive = "\\\\?\\HID#VID_1314&PID_1077";
                            String iq1314Eraser = "\\\\?\\HID#VID_1314&PID_1078";

                            Win32Api.DEV_BROADCAST_HDR devBrdHdr;
                            Win32Api.DEV_BROADCAST_DEVICEINTERFACE devBrdDevIF;
                            // Both structures are read from the same pointer; the interface fields
                            // mean something only when dbch_devicetype is
                            // DBT_DEVTYP_DEVICEINTERFACE, which is checked below before dbcc_name
                            // is used.
                            devBrdHdr = (Win32Api.DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(Win32Api.DEV_BROADCAST_HDR));
                            devBrdDevIF = (Win32Api.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(lParam, typeof(Win32Api.DEV_BROADCAST_DEVICEINTERFACE));
                            int iwParm = wParam.ToInt32();
                            switch (iwParm)
                            {
                                case Win32Api.DBT_DEVICEARRIVAL: //设备接入 32768
                                    if (devBrdHdr.dbch_devicetype == Win32Api.DBT_DEVTYP_DEVICEINTERFACE)
                                    {
                                        // dbcc_name is decoded as UTF-16 and matched by prefix
                                        // against the two HID paths above, so the rest of the
                                        // device path is ignored; StartsWith is case-sensitive, so
                                        // the letter case must match the prefixes.
                                        String st = System.Text.Encoding.Unicode.GetString(devBrdDevIF.dbcc_name);
                                        // Arrival acts only while no device is registered, so a
                                        // second device arriving does not change RSPenType.
                                        if (st.StartsWith(iq1314Cive) && !m_bRegSoft)
                                        {
                                            RSPenType = 1;
                                            ModifyNotifyIcon();
                                            m_bRegSoft = true;
                                            RegRSWriteBoardSoft(m_bRegSoft);
                                            CheckFirstRun();
                                        }
                                        else if (st.StartsWith(iq1314Eraser) && !m_bRegSoft)
                                        {
                                            RSPenType = 2;
                                            ModifyNotifyIcon();
                                            m_bRegSoft = true;
                                            RegRSWriteBoardSoft(m_bRegSoft);
                                        }
                                    }
                                    break;
                                case Win32Api.DBT_DEVICEREMOVECOMPLETE: //设备移除 32772
                                    if (devBrdHdr.dbch_devicetype == Win32Api.DBT_DEVTYP_DEVICEINTERFACE)
                                    {
                                        String st = System.Text.Encoding.Unicode.GetString(devBrdDevIF.dbcc_name);
                                        // Removal acts only while a device is registered, and
                                        // removing either device clears the state, whichever one
                                        // was registered; the tray then shows exit only.
                                        if (st.StartsWith(iq1314Cive) && m_bRegSoft)
                                        {
                                            RSPenType = 0;
                                            ModifyNotifyIcon();
                                            m_bRegSoft = false;
                                            RegRSWriteBoardSoft(m_bRegSoft);
                                        }
                                        else if (st.StartsWith(iq1314Eraser) && m_bRegSoft)
                                        {
                                            RSPenType = 0;
                                            ModifyNotifyIcon();
                                            m_bRegSoft = false;
                                            RegRSWriteBoardSoft(m_bRegSoft);
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    }
            }
            return IntPtr.Zero;
        }

        #region 设置钩子
        /// <summary>
        /// Installs global low-level mouse and keyboard hooks (thread ID 0). Low-level hooks are
        /// called on the installing thread's message loop, so both callbacks run on the UI thread
        /// and hold up system input while they work.
        /// </summary>
        public void SetHook()
        {
            MouseHookDelegate = new Win32Api.HookProc(MouseHookProc);//要及时更新以免被垃圾回收所以定义为类字段
            KeyBoardHookDelegate = new Win32Api.HookProc(KeyboardHookProc);//要及时更新以免被垃圾回收所以定义为类字段
            // SetWindowsHookEx needs a module handle for these hooks; the main module's handle is
            // used.
            IntPtr intptr = Win32Api.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName);
            hHook = Win32Api.SetWindowsHookEx(Win32Api.WH_MOUSE_LL, MouseHookDelegate, intptr, 0);
            hKeyBoardHook = Win32Api.SetWindowsHookEx(Win32Api.WH_KEYBOARD_LL, KeyBoardHookDelegate, intptr, 0);
        }
        #endregion

        #region 卸载钩子
        /// <summary>
        /// Releases both hooks; Window_Closed calls this.
        /// </summary>
        public void UnHook()
        {
            Win32Api.UnhookWindowsHookEx(hHook);
            Win32Api.UnhookWindowsHookEx(hKeyBoardHook);
        }
        #endregion
        #region 获取鼠标消息
        /// <summary>
        /// 鼠标钩子 工具跟随光标移动
        /// </summary>
        /// <param name="nCode"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
        {
            // nCode 0 means the event may be processed; other codes go straight to CallNextHookEx.
            if (nCode == 0)
            {
                switch (wParam)
                {
                    case Win32Api.WM_LBUTTONUP:
                        {
                            // Matters only while an annotation window exists: a press stops
                            // keyboard combinations until the button is released.
                            if (m_rsAnnotation != null)
                            {
                                m_bUseDriver = true;
                            }
                            break;
                        }
                    case Win32Api.WM_LBUTTONDOWN:
                        {
                            if (m_rsAnnotation != null)
                            {
                                m_bUseDriver = false;
                            }
                            break;
                        }
                    case Win32Api.WM_MOUSEMOVE:
                        {
                            // Redraws only while a tool has been started and rsToolC holds one.
                            if (rsToolC.rsTool != null && m_bStartTool == true)
                            {
                                // Points arrive in physical screen pixels; window units come from
                                // subtracting the virtual-screen origin and dividing by the DPI
                                // scale, e.g. pt.X = 0 with ox = -1920 and scale 1.5 gives (0 +
                                // 1920) / 1.5 = 1280.
                                Win32Api.MouseLLHookStruct lParamDat = (Win32Api.MouseLLHookStruct)Marshal.PtrToStructure(lParam, typeof(Win32Api.MouseLLHookStruct));

                                //点到哪个都以当前的鼠标作为中心
                                //计算坐标               
                                Win32Api.SwitchTool eType;
                                if (m_bRSWBLoadLaserPen)
                                {
                                    eType = Win32Api.SwitchTool.LightPen;
                                }
                                else
                                {
                                    eType = SettingData.UsingTool;
                                }

                                if (eType == Win32Api.SwitchTool.LightPen)
                                {
                                    //激光笔
                                    m_Visualdc = m_drawingVisual.RenderOpen();
                                    // The laser dot is centred on the cursor with radius iToolW /
                                    // 2 in window units, not divided by the DPI scale, and its
                                    // outline is almost fully transparent.
                                    m_Visualdc.DrawEllipse(new SolidColorBrush(SettingData.LaserPenColor), new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x01, 0, 00, 0)), 1), new Point((lParamDat.pt.X - ox) / dpiScaleX, (lParamDat.pt.Y - oy) / dpiScaleY), iToolW / 2, iToolH / 2);
                                    m_Visualdc.Close();

                                }
                                else if (eType == Win32Api.SwitchTool.SportLight)
                                {
                                    //spot
                                    rsToolC.ToolMove((int)(lParamDat.pt.X - iToolW / dpiScaleX / 2), (int)(lParamDat.pt.Y - iToolH / dpiScaleY / 2), new Rect((lParamDat.pt.X - ox) / dpiScaleX - iToolW / dpiScaleX / 2, (lParamDat.pt.Y - oy) / dpiScaleY - iToolH / dpiScaleY / 2, iToolW / dpiScaleX, iToolH / dpiScaleY));
                                    // ToolMove above moves the spotlight hole to the cursor before
                                    // GetDrawPath is read, so that order must stay; the path is
                                    // filled black with SportLightBkTran as alpha.
                                    m_Visualdc = m_drawingVisual.RenderOpen();
                                    Color backcolor = Color.FromArgb((byte)SettingData.SportLightBkTran, 0, 0, 0);//透明度0-255
                                    m_Visualdc.DrawGeometry(new SolidColorBrush(backcolor), null, rsToolC.GetDrawPath());
                                    m_Visualdc.Close();
                                }
                                else
                                {
                                    // Any other tool is positioned in physical pixels, with the
                                    // rect centred on the cursor and no origin or DPI conversion,
                                    // while the ellipse filled with GetBorderBrush is drawn in
                                    // window units.
                                    rsToolC.ToolMove(lParamDat.pt.X - iToolW / 2, lParamDat.pt.Y - iToolH / 2, new Rect(lParamDat.pt.X - iToolW / 2, lParamDat.pt.Y - iToolH / 2, iToolW, iToolH));
                                    m_Visualdc = m_drawingVisual.RenderOpen();
                                    m_Visualdc.DrawEllipse(rsToolC.GetBorderBrush(), new System.Windows.Media.Pen(new SolidColorBrush(SettingData.MagnifierColor), 1), new Point((lParamDat.pt.X - ox) / dpiScaleX, (lParamDat.pt.Y - oy) / dpiScaleY), iToolW / 2 / dpiScaleX, iToolH / 2 / dpiScaleY);
                                    m_Visualdc.Close();
                                }

                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            // Every event is passed on: the hook watches input and never swallows it.
            return Win32Api.CallNextHookEx(hHook, nCode, wParam, lParam);
        }
        #endregion

        #region 强制弹起
        /// <summary>
        /// Synthesises key-up for Ctrl, Alt, Shift and m_ForceUpKeyValue without matching
        /// key-downs, releasing anything the system still sees as held.
        /// </summary>
        private void ForceKeyUp()
        {//强制按键进行处理 弹起
            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_CONTROL, 0, Win32Api.KEYEVENTF_KEYUP, 0);
            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_MENU, 0, Win32Api.KEYEVENTF_KEYUP, 0);
            Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_SHIFT, 0, Win32Api.KEYEVENTF_KEYUP, 0);
            Win32Api.keybd_event((byte)m_ForceUpKeyValue, 0, Win32Api.KEYEVENTF_KEYUP, 0);
        }

        #endregion
        #region 处理键盘消息
        private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            // Nothing is handled unless a device is registered and the mouse is not pressed over
            // an annotation window; every event is still forwarded at the end.
            if (nCode >= 0 && m_bRegSoft && m_bUseDriver)//是否有按键消息
            {
                //获取键盘信息
                Win32Api.KeyboardHookStruct key = (Win32Api.KeyboardHookStruct)Marshal.PtrToStructure(lParam, typeof(Win32Api.KeyboardHookStruct));
                //判断按键事件
                if (UIElement.KeyDownEvent != null)
                {
                    // Keys pressed with Alt arrive as WM_SYSKEYDOWN, so both messages are
                    // accepted.
                    if (wParam == Win32Api.WM_KEYDOWN || wParam == Win32Api.WM_SYSKEYDOWN)//WM_SYSKEYDOWN表示alt功能键
                    {
                        switch (key.vkCode)
                        {
                            // Page Up and Page Down leave the modifier flags untouched instead of
                            // falling into default, which would clear them.
                            case Win32Api.VK_PRIOR:
                            case Win32Api.VK_NEXT:
                                break;
                            // Modifier key-downs only record state; a combination fires on the
                            // letter's key-down when all three flags are set.
                            case Win32Api.VK_LCONTROL:
                            case Win32Api.VK_RCONTROL:
                                bPressCtrl = true;
                                break;
                            case Win32Api.VK_LSHIFT:
                            case Win32Api.VK_RSHIFT:
                                bPressShift = true;
                                break;
                            case Win32Api.VK_LMENU:
                            case Win32Api.VK_RMENU:
                                bPressAlt = true;
                                break;
                            // Each listed letter sets bPressKey even when the modifiers are not
                            // all down.
                            case Win32Api.K_B:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        // The black screen through B is available only for pen
                                        // type 2.
                                        if (RSPenType == 2)
                                        {
                                            RSUseToolBlack();
                                        }
                                    }
                                    break;
                                }

                            case Win32Api.K_E:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 2)
                                        {
                                            RS_OpenWhiteBoard();
                                        }
                                    }
                                    break;
                                }

                            case Win32Api.K_R:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 2)
                                        {
                                            Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x07f2, 195, 0);
                                        }
                                    }
                                    break;
                                }

                            // N only marks a key as pressed and has no action of its own.
                            case Win32Api.K_N:
                                {
                                    bPressKey = true;
                                    break;
                                }

                            case Win32Api.K_T:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 2)
                                        {
                                            //sw 批注
                                            Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, 44, 0);
                                        }
                                    }
                                    break;
                                }

                            // Y works for any pen type.
                            case Win32Api.K_Y:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        //sw 切换或者关闭
                                        RSUseToolAnnotaion();
                                    }
                                    break;
                                }
                            // Priority: the window of class TMainToolfrm, then the window titled
                            // SendReceiveCopyMsg, otherwise the in-process annotation toggle. The
                            // break leaves the switch, so the Escape and F5 checks below still
                            // run.
                            case Win32Api.K_I:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (CheckRSSoftTopmost())
                                        {
                                            Key1PressRSTopLoadEraser(); //加载橡皮擦功能
                                            break;
                                        }
                                        else if (CheckJSMSoftTopmost())
                                        {
                                            Key1PressRSTopLoadEraserJsm();
                                            break;
                                        }
                                        else
                                        {
                                            RSSwitchToolAnnotaion();
                                        }

                                    }
                                    break;
                                }
                            // Clears the J latch without needing modifiers; for other pen types M
                            // does nothing and leaves the flags as they are.
                            case Win32Api.K_M:
                                {
                                    if (RSPenType == 1)
                                    {
                                        bPressKey = true;
                                        bPressKey3 = false;
                                    }
                                    break;
                                }

                            // Pen type 1 goes through the Key4C mapping; pen type 2 takes a
                            // screenshot directly.
                            case Win32Api.K_D:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 1)
                                        {
                                            UseRSKeyFun(Win32Api.SwitchKey.Key4C);
                                        }
                                        else if (RSPenType == 2)
                                        {
                                            RSUseToolCutSrceen();
                                        }
                                    }
                                    break;
                                }
                            case Win32Api.K_A:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 1)
                                        {
                                            UseRSKeyFun(Win32Api.SwitchKey.Key2P); //其他情况下按单键使用工具        
                                        }
                                    }
                                    break;
                                }
                            case Win32Api.K_J:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 1)
                                        {
                                            // The latch means holding the keys while J
                                            // auto-repeats calls Key3P only once.
                                            if (!bPressKey3)
                                            {
                                                bPressKey3 = true;//只在开启的瞬间执行一次
                                                UseRSKeyFun(Win32Api.SwitchKey.Key3P); //主播助手添加需求
                                            }
                                        }

                                    }
                                    break;
                                }
                            // With an external window the tool is shown again even when Key4P is
                            // None; without one, None blocks it.
                            case Win32Api.K_G:
                                {
                                    bPressKey = true;
                                    if (bPressCtrl && bPressShift && bPressAlt)
                                    {
                                        if (RSPenType == 1)
                                        {
                                            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
                                            {
                                                ReUseRSTool(); //强制使用工具 修改快捷键组合连续触发造成重启功能
                                            }
                                            else if (SettingData.Key4P == Win32Api.SwitchTool.None)
                                            {
                                                break;
                                            }
                                            else
                                                ReUseRSTool();
                                        }
                                    }
                                    break;
                                }

                            // Unlike the other letters, S also acts without modifiers: while a
                            // tool is started, a plain S key-down in any application closes it
                            // (pen type 1, Key4P not None).
                            case Win32Api.K_S:
                                {
                                    bPressKey = true;
                                    if (RSPenType == 1)
                                    {
                                        if (bPressCtrl && bPressShift && bPressAlt)//如果三者都按下则关闭当前开启的工具
                                        {
                                            if (SettingData.Key4P == Win32Api.SwitchTool.None)
                                            {
                                                break;
                                            }
                                            RSCloseUseTool();
                                        }
                                        else//如果三者没有都按下则判断是不是在开启的情况下按下该键
                                        {
                                            if (m_bStartTool)//如果已经开启则单直接按下则直接关闭
                                            {
                                                if (SettingData.Key4P == Win32Api.SwitchTool.None)
                                                {
                                                    break;
                                                }
                                                RSCloseUseTool();
                                            }
                                        }
                                    }
                                    break;
                                }
                            default:
                                {
                                    //其他按键 复位组合键状态
                                    bPressShift = false;
                                    bPressKey = false;
                                    bPressCtrl = false;
                                    bPressAlt = false;
                                    break;
                                }
                        }

                        #region 强制松只在按下键值时有效
                        // These checks run after the switch for every key-down, independent of the
                        // modifier flags; Escape and Shift+F5 both post the clear-screen entry of
                        // isoftMessageV3, and only while the TMainToolfrm window exists.
                        if (key.vkCode == Win32Api.K_Escape) //ESC
                        {
                            if (CheckRSSoftTopmost())
                            {
                                Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x07f2, Win32Api.isoftMessageV3[(int)Win32Api.SwitchKeyFunction.ClearScreen], 0);
                            }
                        }
                        if (key.vkCode == Win32Api.VK_F5) //Shift+F5
                        {
                            // A set high bit (0x8000) from GetKeyState means that Shift key is
                            // down.
                            if ((Win32Api.GetKeyState(Win32Api.VK_LSHIFT) & 0x8000) != 0 || (Win32Api.GetKeyState(Win32Api.VK_RSHIFT) & 0x8000) != 0)
                            {
                                if (CheckRSSoftTopmost())
                                {
                                    Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x07f2, Win32Api.isoftMessageV3[(int)Win32Api.SwitchKeyFunction.ClearScreen], 0);
                                }
                            }
                        }
                        #endregion
                    }
                }

                if (UIElement.KeyUpEvent != null)
                {
                    // Any key-up clears all four flags, so after any release a combination fires
                    // again only once its modifiers produce new key-downs.
                    if (wParam == Win32Api.WM_KEYUP || wParam == Win32Api.WM_SYSKEYUP)//WM_SYSKEYUP放开alt功能键
                    {
                        bPressShift = false;
                        bPressKey = false;
                        bPressCtrl = false;
                        bPressAlt = false;
                    }
                }
            }
            return Win32Api.CallNextHookEx(hKeyBoardHook, nCode, wParam, lParam);
        }
        #endregion

        /// <summary>
        /// 最后关闭钩子（掉）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            UnHook();
            // A running tool may have hidden the system cursors; reloading them keeps the blank
            // cursor from outlasting the program.
            Win32Api.SystemParametersInfo(87, 0, IntPtr.Zero, 0x0002);
        }
        /// <summary>
        /// 向系统注册热键
        /// </summary>
        private void RegHotKey()
        {
            // Each ID matches a WM_HOTKEY branch in WpfHandleWinowMsg, and every combination uses
            // Ctrl+Alt+Shift with one letter.
            Win32Api.RegisterHotKey(m_hWnd, 10115, Win32Api.KeyModifiers.Alt | Win32Api.KeyModifiers.Ctrl | Win32Api.KeyModifiers.Shift, Keys.J);
            Win32Api.RegisterHotKey(m_hWnd, 10116, Win32Api.KeyModifiers.Alt | Win32Api.KeyModifiers.Ctrl | Win32Api.KeyModifiers.Shift, Keys.K);
            Win32Api.RegisterHotKey(m_hWnd, 10117, Win32Api.KeyModifiers.Alt | Win32Api.KeyModifiers.Ctrl | Win32Api.KeyModifiers.Shift, Keys.G);
            Win32Api.RegisterHotKey(m_hWnd, 10118, Win32Api.KeyModifiers.Alt | Win32Api.KeyModifiers.Ctrl | Win32Api.KeyModifiers.Shift, Keys.S);
            Win32Api.RegisterHotKey(m_hWnd, 10119, Win32Api.KeyModifiers.Alt | Win32Api.KeyModifiers.Ctrl | Win32Api.KeyModifiers.Shift, Keys.M);
            Win32Api.RegisterHotKey(m_hWnd, 10121, Win32Api.KeyModifiers.Alt | Win32Api.KeyModifiers.Ctrl | Win32Api.KeyModifiers.Shift, Keys.H);
        }

        /// <summary>
        /// 窗口一旦加载即全屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The show-message ID is known only after this call; until then WpfHandleWinowMsg
            // compares against the field's initial 0.
            WM_SHOWWINDOW_MSG = Convert.ToInt32(Win32Api.RegisterWindowMessage("RSBoardPenForm"));
            Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
            Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);

            // Must run before any screenshot, since SaveImgToFilePath builds on m_strDosktopPath.
            ImpersonateLoggedOnUserWrapper();

            setting.Owner = this;
            // ShowDialog blocks here until the settings dialog closes, so the DPI and Border_Show
            // setup below wait for it.
            setting.ShowDialog();
            // SystemParameters.DpiX and Dpi are non-public, hence the reflection; e.g. 144 dpi
            // gives a scale of 144 / 96 = 1.5.
            PropertyInfo pDpiX = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            PropertyInfo pDpi = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);
            int dpiX = (int)pDpiX.GetValue(null, null);
            int dpi = (int)pDpi.GetValue(null, null);
            dpiScaleX = dpiX / 96f;
            dpiScaleY = dpi / 96f;

            // Centres Border_Show on the virtual screen in window units.
            Canvas.SetLeft(Border_Show, (srcw / dpiScaleX - Border_Show.Width) / 2);

            Canvas.SetTop(Border_Show, (srch / dpiScaleY - Border_Show.Height) / 2);
            Border_Show.CornerRadius = new CornerRadius(5, 5, 5, 5);
            // The resizer gets a 20-unit grip margin; its Resize event drives resizer_Resize.
            resizer = new ControlResizer(Border_Show, new Thickness(20), 1d);//可以改变border的大小
            resizer.Resize += resizer_Resize;
            // Squares the border by its larger side, then caps it at the screen height: 1080
            // pixels at scale 1.5 is 720 units, so a width of 800 (half 400 > 360) becomes 720 ×
            // 720.
            if (Border_Show.Height > Border_Show.Width)
            {
                Border_Show.Width = Border_Show.Height;
            }
            else
            {
                Border_Show.Height = Border_Show.Width;
            }
            if (((int)Border_Show.Width / 2) > (srch / dpiScaleY / 2))
            {
                Border_Show.Height = srch / dpiScaleY;
                Border_Show.Width = srch / dpiScaleY;
            }
            // A corner radius far above any side length turns the square into a circle;
            // resizer.Radius is kept equal so the resizer works with the same shape.
            Border_Show.CornerRadius = new CornerRadius(10000, 10000, 10000, 10000);
            resizer.Radius = 10000;
        }
        private void resizer_Resize(object sender, ControlResizeEventArgs e)
        {
            // Circle mode uses only horizontal changes: width and height both change by
            // HorizontalChange and left and top shift by half of it, so the centre stays put; e.g.
            // +40 moves the origin by -20 each way. A size whose width minus 20 × dpiScaleY
            // exceeds the screen height in window units is rejected.
            if (rsshape == 1) //圆
            {
                if (e.LeftDirection.HasValue)
                {
                    double width = (int)Border_Show.Width + e.HorizontalChange;
                    if (width - 20 * dpiScaleY > srch / dpiScaleY)
                    {
                        return;
                    }
                    if (width > Border_Show.MinWidth)
                    {
                        Canvas.SetLeft(Border_Show, Canvas.GetLeft(Border_Show) - (e.HorizontalChange / 2));
                        Canvas.SetTop(Border_Show, Canvas.GetTop(Border_Show) - (e.HorizontalChange / 2));
                        Border_Show.Width = width;
                        Border_Show.Height = width;
                        double rod = width / 2;
                        Border_Show.CornerRadius = new CornerRadius(rod, rod, rod, rod);
                        resizer.Radius = rod;
                    }
                }
            }
            else
            {
                // Rectangle mode resizes each axis separately; when dragging the left or top edge
                // the origin moves against the change, so the opposite edge stays fixed.
                if (e.LeftDirection.HasValue)
                {
                    double width = Border_Show.Width + e.HorizontalChange;
                    if (width > Border_Show.MinWidth)
                    {
                        if (e.LeftDirection.Value)
                        {
                            Canvas.SetLeft(Border_Show, Canvas.GetLeft(Border_Show) - e.HorizontalChange);
                        }
                        Border_Show.Width = width;
                    }
                }
                if (e.TopDirection.HasValue)
                {
                    double height = Border_Show.Height + e.VerticalChange;
                    if (height > Border_Show.MinHeight)
                    {
                        if (e.TopDirection.Value)
                        {
                            Canvas.SetTop(Border_Show, Canvas.GetTop(Border_Show) - e.VerticalChange);
                        }
                        Border_Show.Height = height;
                    }
                }
            }
            // The border's top-left in window units is turned back into physical screen pixels (×
            // scale + origin) for ToolMove, then the border and window brushes are refreshed from
            // rsToolC.
            Point pt = Border_Show.TranslatePoint(new Point(0, 0), this);

            //路径绘制
            rsToolC.ToolMove((int)(pt.X * dpiScaleX + ox), (int)(pt.Y * dpiScaleY + oy), new Rect(Canvas.GetLeft(Border_Show) + ox, Canvas.GetTop(Border_Show) + oy, Border_Show.Width, Border_Show.Height));
            Border_Show.Background = rsToolC.GetBorderBrush();
            this.Background = rsToolC.GetBackgroundBrush();
        }

        #region 关闭放大镜
        public void CloseMagnifier()
        {
            // Ends the process immediately instead of going through Application.Shutdown.
            Environment.Exit(0);
        }
        #endregion

        #region 主程序窗口关闭时监听
        protected override void OnClosed(EventArgs e)
        {
            // Closing this window ends the application even while other windows, such as the
            // annotation window, are open.
            System.Windows.Application.Current.Shutdown();
            base.OnClosed(e);
        }
        #endregion

        private void Border_Show_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Border_Show_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_MouseMove_1(object sender, MouseEventArgs e)
        {
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Border_Show_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Canvas_Show_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Canvas_Show_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void Border_Show_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        private void Canvas_Show_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        #region 使用键盘映射
        /// <summary>
        /// 使用工具相关的方法
        /// </summary>
        /// <param name="switchKey"></param>
        private void UseRSKeyFun(Win32Api.SwitchKey switchKey)
        {
            // Single entry point for switch keys, passed unchanged to UseRSNewKeyFunV3.
            UseRSNewKeyFunV3(switchKey);
        }

        /// <summary>
        /// 主要用于区分软件内部和外部的调用 使用配置工具里面的方法
        /// </summary>
        /// <param name="switchKey"></param>
        private void UseRSNewKeyFunV3(Win32Api.SwitchKey switchKey)
        {
            // Only the TMainToolfrm window counts here; a window titled SendReceiveCopyMsg alone
            // leaves every key on the normal mapping.
            bool bRsSoft = CheckRSSoftTopmost();
            switch (switchKey)
            {
                case Win32Api.SwitchKey.Key2C:
                    {
                        if (bRsSoft)
                        {
                            UseRSSoftwareKeyFunV3(SettingData.Key2C);
                        }
                        else
                        {
                            UseNormalKeyFunV3(SettingData.Key2C);
                        }
                        break;
                    }
                // Key2P and Key3P do nothing while the TMainToolfrm window exists.
                case Win32Api.SwitchKey.Key2P: //主播助手功能
                    {
                        if (!bRsSoft)
                        {
                            UseNormalKeyFunV3(SettingData.Key2P);
                        }
                        break;
                    }
                case Win32Api.SwitchKey.Key3C:
                    {
                        if (bRsSoft)
                        {
                            UseRSSoftwareKeyFunV3(SettingData.Key3C);
                        }
                        else
                        {
                            UseNormalKeyFunV3(SettingData.Key3C);
                        }
                        break;
                    }
                case Win32Api.SwitchKey.Key3P: //主播助手功能
                    {
                        if (!bRsSoft)
                        {
                            UseNormalKeyFunV3(SettingData.Key3P);
                        }
                        break;
                    }
                // With that window, Key4C takes a screenshot whatever SettingData.Key4C holds.
                case Win32Api.SwitchKey.Key4C:
                    {
                        if (bRsSoft)
                        {
                            RSUseToolCutSrceen();
                        }
                        else
                        {
                            UseNormalKeyFunV3(SettingData.Key4C);
                        }
                        break;
                    }
                // Key4P has no mapping here.
                case Win32Api.SwitchKey.Key4P:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// True whenever any top-level window titled SendReceiveCopyMsg exists; z-order and
        /// visibility are not checked.
        /// </summary>
        private bool CheckJSMSoftTopmost()
        {
            IntPtr handle = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
            if (handle != IntPtr.Zero)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True whenever any top-level window of class TMainToolfrm exists, again without checking
        /// z-order.
        /// </summary>
        private bool CheckRSSoftTopmost()
        {
            IntPtr handle = Win32Api.FindWindow("TMainToolfrm", null);
            if (handle != IntPtr.Zero)
            {
                return true;


            }
            return false;
        }
        private void UseNormalKeyFunV3(Win32Api.SwitchNewKeyFunction keyid)
        {
            // Function values not listed below are ignored.
            switch (keyid)
            {
                case Win32Api.SwitchNewKeyFunction.Pause:
                    {
                        DispatcherTimer dispatcherTimer = new DispatcherTimer();
                        // The key is stored in the shared field before the 10 ms timer starts;
                        // dispatcherTimer_UseKeyDownUp reads it on the tick.
                        m_iUseKeyDownUp = 32;
                        dispatcherTimer.Tick += new EventHandler(dispatcherTimer_UseKeyDownUp);
                        dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        dispatcherTimer.Start();
                        break;
                    }
                case Win32Api.SwitchNewKeyFunction.Black:
                    {
                        RSUseToolBlack();
                        break;
                    }
                case Win32Api.SwitchNewKeyFunction.Play:
                    {
                        // m_bPlayPPT tracks only presses made here: it alternates Shift+F5 and
                        // Escape. Leaving the show another way does not reset it.
                        if (m_bPlayPPT)
                        {
                            m_bPlayPPT = false;
                            DispatcherTimer dispatcherTimer = new DispatcherTimer();
                            // Both branches wait 800 ms before sending their keys.
                            m_iUseKeyDownUp = Win32Api.K_Escape;
                            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_UseKeyDownUp);
                            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 800);
                            dispatcherTimer.Start();
                        }
                        else
                        {
                            m_bPlayPPT = true;
                            DispatcherTimer dispatcherTimer = new DispatcherTimer();
                            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Shift_f5);
                            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 800);
                            dispatcherTimer.Start();
                        }
                        break;
                    }
                case Win32Api.SwitchNewKeyFunction.CutScreen:
                    {
                        RSUseToolCutSrceen();
                        break;
                    }
            }
        }

        private void UseRSSoftwareKeyFunV3(Win32Api.SwitchNewKeyFunction keyid)
        {

            if (keyid == Win32Api.SwitchNewKeyFunction.Black)
            {
                RSUseToolBlack();
            }
            else if (keyid == Win32Api.SwitchNewKeyFunction.CutScreen)
            {
                RSUseToolCutSrceen();
            }
            else if (keyid == Win32Api.SwitchNewKeyFunction.Pause)
            {
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                m_iUseKeyDownUp = 32;
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_UseKeyDownUp);
                // Same key as the normal mapping, but sent after 800 ms instead of 10 ms.
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 800);
                dispatcherTimer.Start();
            }
            else
            {
                // Other functions are posted as isoftMessageV3[(int)keyid]; the index follows the
                // enum's numeric value, so a value past the end of the table throws
                // IndexOutOfRangeException.
                int iType = (int)keyid;
                Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, Win32Api.isoftMessageV3[iType], 0);
            }
        }


        /// <summary>
        /// 使用键盘映射
        /// </summary>
        /// <param name="keyfun"></param>
        private void UseMeettingFun(Win32Api.SwitchMeettingKeyFunction keyfun)
        {
            // Keys are synthesised synchronously, with a 50 ms sleep on the calling thread between
            // press and release.
            switch (keyfun)
            {
                case Win32Api.SwitchMeettingKeyFunction.Pgup:
                    {
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_PRIOR, 0, 0, 0);
                        Thread.Sleep(50);
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_PRIOR, 0, Win32Api.KEYEVENTF_KEYUP, 0);
                        break;
                    }
                case Win32Api.SwitchMeettingKeyFunction.Pgdn:
                    {
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_NEXT, 0, 0, 0);
                        Thread.Sleep(50);
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_NEXT, 0, Win32Api.KEYEVENTF_KEYUP, 0);
                        break;
                    }
                case Win32Api.SwitchMeettingKeyFunction.Black:
                    {
                        RSUseToolBlack();
                        break;
                    }
                case Win32Api.SwitchMeettingKeyFunction.Pptmode:
                    {
                        // bFilterShiftF5 is cleared before the Shift+F5 this synthesises.
                        bFilterShiftF5 = false;
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_SHIFT, 0, 0, 0);
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_F5, 0, 0, 0);

                        Thread.Sleep(50);

                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_F5, 0, Win32Api.KEYEVENTF_KEYUP, 0);
                        Win32Api.keybd_event((byte)Win32Api.SwitchKeyCode.VK_SHIFT, 0, Win32Api.KEYEVENTF_KEYUP, 0);
                        break;
                    }
                case Win32Api.SwitchMeettingKeyFunction.None:
                    {
                        break;
                    }
            }

        }
        /// <summary>
        /// 使用配置工具提供的方法
        /// </summary>
        private void UseTeachFun(Win32Api.SwitchKeyFunction keyfun)
        {
            // Uses the isoftMessage table, not isoftMessageV3 as UseRSSoftwareKeyFunV3 does.
            if (keyfun == Win32Api.SwitchKeyFunction.Black)
            {
                RSUseToolBlack();
            }
            else
            {
                int iType = (int)keyfun;
                Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x07f2, Win32Api.isoftMessage[iType], 0);
            }
        }

        /// <summary>
        /// 控制批注开启或者关闭
        /// </summary>
        private void UseTeachKey4C()
        {
            IntPtr hwind = Win32Api.FindWindow("TfrmReSent", "EBoard");
            // m_iPen alternates the two commands: the first call posts 22 and sets it, the next
            // posts 193 and clears it.
            if (m_iPen)
            {
                m_iPen = false;
                Win32Api.PostMessage(hwind, 0x07f2, 193, 0);
            }
            else
            {
                m_iPen = true;
                Win32Api.PostMessage(hwind, 0x07f2, 22, 0);
            }

        }
        #endregion

        #region 通知写入板软件修改光标
        private void CallRSSoftChangeCursor(int istart)
        {
            // lParam carries istart: callers pass 1 when tools hide the cursors and 0 when they
            // restore them.
            Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, 194, istart);//开始隐藏鼠标 为0xC2
        }
        #endregion

        /// <summary>
        /// 重置工具
        /// </summary>
        private void ReSetTool(bool buse=true)
        {
            // Single tools map straight to UsingTool; combined modes step m_UsingToolid. With All,
            // 0 → SportLight (id 1), 1 → Magnifier (id 2), 2 → LightPen (id 0), so three calls
            // cycle all three tools. Because the counter is shared, entering a two-tool mode while
            // it is 2 selects that mode's second tool first.
            switch (SettingData.Key4P)
            {
                case Win32Api.SwitchTool.None://表示不启动点击快捷键
                    {
                        SettingData.UsingTool = Win32Api.SwitchTool.None;
                        break;
                    }
                case Win32Api.SwitchTool.LightPen://重置当前设置的为激光笔
                    {
                        SettingData.UsingTool = Win32Api.SwitchTool.LightPen;
                        break;
                    }
                case Win32Api.SwitchTool.Magnifier://重置当前设置的为放大镜
                    {
                        SettingData.UsingTool = Win32Api.SwitchTool.Magnifier;
                        break;
                    }
                case Win32Api.SwitchTool.SportLight://重置当前设置的为聚光灯
                    {
                        SettingData.UsingTool = Win32Api.SwitchTool.SportLight;
                        break;
                    }
                case Win32Api.SwitchTool.LightPenAndMagnifier://重置当前设置的为激光笔+放大镜 放大镜第一次按键轮回赋值
                    {
                        if (m_UsingToolid == 0)
                        {
                            m_UsingToolid = m_UsingToolid + 1;
                            SettingData.UsingTool = Win32Api.SwitchTool.Magnifier;
                        }
                        else
                        {
                            m_UsingToolid = 0;
                            SettingData.UsingTool = Win32Api.SwitchTool.LightPen;
                        }

                        break;
                    }
                case Win32Api.SwitchTool.LightPenAndSportLight://重置当前设置的为激光笔+聚光灯 聚光灯第一次按键轮回赋值
                    { 
                        if (m_UsingToolid == 0)
                        {
                            m_UsingToolid = m_UsingToolid + 1;
                            SettingData.UsingTool = Win32Api.SwitchTool.SportLight;
                        }
                        else
                        {
                            m_UsingToolid = 0;
                            SettingData.UsingTool = Win32Api.SwitchTool.LightPen;
                        }
                        break;
                    }
                case Win32Api.SwitchTool.SportLightAndMagnifier://重置当前设置的为聚光灯+放大镜 聚光灯第一次按键轮回赋值
                    {
                        if (m_UsingToolid == 0)
                        {
                            m_UsingToolid = m_UsingToolid + 1;
                            SettingData.UsingTool = Win32Api.SwitchTool.SportLight;
                        }
                        else
                        {
                            m_UsingToolid = 0;
                            SettingData.UsingTool = Win32Api.SwitchTool.Magnifier;
                        }

                        break;
                    }
                case Win32Api.SwitchTool.All://重置当前设置的为激光笔+聚光灯+放大镜 聚光灯第一次 放大镜第二次 激光笔第三次
                    {
                        if (m_UsingToolid == 0)
                        {
                            m_UsingToolid = m_UsingToolid + 1;
                            SettingData.UsingTool = Win32Api.SwitchTool.SportLight;
                        }
                        else if (m_UsingToolid == 1)
                        {
                            m_UsingToolid = m_UsingToolid + 1;
                            SettingData.UsingTool = Win32Api.SwitchTool.Magnifier;
                        }
                        else
                        {
                            m_UsingToolid = 0;
                            SettingData.UsingTool = Win32Api.SwitchTool.LightPen;
                        }

                        break;
                    }
            }
            // buse false (as in the constructor) only selects the tool; the default also shows it.
            if (buse)
            ReUseRSTool();
        }


        #region 写入板软件相关的工具处理
        private void RSCloseUseTool()
        {
            // Both tool flags are cleared first so the mouse hook stops redrawing before the
            // visual content is replaced.
            m_bRSWBLoadLaserPen = false;
            m_bStartTool = false;
            // Replacing the content with a 4-unit dot at the window's top-left removes the tool
            // drawing.
            m_Visualdc = m_drawingVisual.RenderOpen();
            //不能清除指针 让跳过
            m_Visualdc.DrawEllipse(new SolidColorBrush(SettingData.LaserPenColor), new System.Windows.Media.Pen(new SolidColorBrush(SettingData.LaserPenColor), 1), new Point(0, 0), 4, 4);
            m_Visualdc.Close();
            this.InvalidateVisual();
            App.DoEvents();
            // The window is hidden 200 ms later rather than immediately.
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_ThisHide);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            dispatcherTimer.Start();

            // Cursors are restored and the external window told (lParam 0) only when this setting
            // had them hidden.
            if (SettingData.ifusingToolShowCursor == 0)  //恢复鼠标
            {
                Win32Api.SystemParametersInfo(87, 0, IntPtr.Zero, 0x0002);
                CallRSSoftChangeCursor(0);
            }
        }

        /// <summary>
        /// 按键一优先加载 橡皮擦作为普通笔时
        /// </summary>
        private void Key1PressRSTopLoadEraser()
        {
            // Pen type 1 only: posts a fixed command to the external window, then sends the eraser
            // string by WM_COPYDATA to the window titled SendReceiveCopyMsg.
            if (RSPenType == 1)
            {
                Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, 22, 0);
                IntPtr hwindow = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                SendCopyMsg("RSV7SmartPenEraser", hwindow);
            }
        }
        /// <summary>
        /// 按键一优先加载 橡皮擦作为普通笔时
        /// </summary>
        private void Key1PressRSTopLoadEraserJsm()
        {
            // Same as Key1PressRSTopLoadEraser without the posted command.
            if (RSPenType == 1)
            {

                IntPtr hwindow = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                SendCopyMsg("RSV7SmartPenEraser", hwindow);
            }
        }


        /// <summary>
        /// 当按下key的时候启动激光笔
        /// </summary>
        private void Key4PressRSTopLoadSportLight()
        {
            #region 可选区域 隐藏鼠标
            // Sets up the LightPen tool: hides the cursors if configured, pins and stretches the
            // window, hides the XAML ellipse and border, sizes the dot from LaserPenSizeScale and
            // draws it at the cursor.
            if (SettingData.ifusingToolShowCursor == 0)  //隐藏鼠标
            {
                HideCursor();
                CallRSSoftChangeCursor(1);
            }
            #endregion

            // These locals shadow the dpiScaleX and dpiScaleY fields, which keep the values set in
            // Window_Loaded.
            PropertyInfo pDpiX = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            PropertyInfo pDpi = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);
            int dpiX = (int)pDpiX.GetValue(null, null);
            int dpi = (int)pDpi.GetValue(null, null);
            float dpiScaleX = dpiX / 96f;
            float dpiScaleY = dpi / 96f;
            this.Visibility = Visibility.Visible;
            Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
            Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);
            Win32Api.POINT lpPoint = new Win32Api.POINT();
            Win32Api.GetCursorPos(out lpPoint);
            ellipseShow.Visibility = Visibility.Hidden;
            Border_Show.Visibility = Visibility.Hidden;
            iToolW = SettingData.LaserPenSizeScale * msrch / 360;
            iToolH = SettingData.LaserPenSizeScale * msrch / 360;
            rsToolC.InitTool(Win32Api.SwitchTool.LightPen, Win32Api.SwitchShape.Ellipse, Win32Api.SwitchLight.On, new Rect(0, 0, srcw, srch), new Rect(Canvas.GetLeft(ellipseShow), Canvas.GetTop(ellipseShow), iToolW, iToolH), 1, 0, 0, 0);
            m_Visualdc = m_drawingVisual.RenderOpen();
            m_Visualdc.DrawEllipse(new SolidColorBrush(SettingData.LaserPenColor), new System.Windows.Media.Pen(new SolidColorBrush(SettingData.LaserPenColor), 1), new Point((lpPoint.X - ox) / dpiScaleX, (lpPoint.Y - oy) / dpiScaleY), iToolW / 2, iToolH / 2);
            m_Visualdc.Close();
            this.Visibility = Visibility.Visible;
            m_bStartTool = true;
        }
        #endregion
        /// <summary>
        /// 重新使用上次关闭的工具
        /// </summary>
        private void ReUseRSTool()
        {
            // When either external window exists, the laser pen is forced and flagged for the
            // mouse hook, whatever UsingTool says.
            Win32Api.SwitchTool eTool = SettingData.UsingTool;
            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
            {
                eTool = Win32Api.SwitchTool.LightPen;
                m_bRSWBLoadLaserPen = true;
            }
            #region 强制更改光标

            if (SettingData.ifusingToolShowCursor == 0)  //隐藏鼠标
            {
                HideCursor();
                CallRSSoftChangeCursor(1);
            }
            #endregion

            PropertyInfo pDpiX = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            PropertyInfo pDpi = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);
            int dpiX = (int)pDpiX.GetValue(null, null);
            int dpi = (int)pDpi.GetValue(null, null);
            float dpiScaleX = dpiX / 96f;
            float dpiScaleY = dpi / 96f;
            Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);
            Win32Api.MoveWindow(m_hWnd, ox, oy, srcw, srch, true);
            Win32Api.POINT lpPoint = new Win32Api.POINT();
            Win32Api.GetCursorPos(out lpPoint);

            // The laser pen lives only on the DrawingVisual, so the XAML ellipse and border are
            // hidden.
            if (eTool == Win32Api.SwitchTool.LightPen)
            {
                ellipseShow.Visibility = Visibility.Hidden;
                Border_Show.Visibility = Visibility.Hidden;
                iToolW = SettingData.LaserPenSizeScale * msrch / 360;
                iToolH = SettingData.LaserPenSizeScale * msrch / 360;
                rsToolC.InitTool(eTool, Win32Api.SwitchShape.Ellipse, Win32Api.SwitchLight.On, new Rect(0, 0, srcw, srch), new Rect(Canvas.GetLeft(ellipseShow), Canvas.GetTop(ellipseShow), iToolW, iToolH), 1, 0, 0, 0);
                m_Visualdc = m_drawingVisual.RenderOpen();
                m_Visualdc.DrawEllipse(new SolidColorBrush(SettingData.LaserPenColor), new System.Windows.Media.Pen(new SolidColorBrush(SettingData.LaserPenColor), 1), new Point((lpPoint.X - ox) / dpiScaleX, (lpPoint.Y - oy) / dpiScaleY), iToolW / 2, iToolH / 2);
                m_Visualdc.Close();
                this.Visibility = Visibility.Visible;
            }
            else if (eTool == Win32Api.SwitchTool.SportLight)
            {
                ellipseShow.Visibility = Visibility.Hidden;
                Border_Show.Visibility = Visibility.Hidden;
                // The spotlight size comes from its own setting; InitTool also receives the
                // background alpha, and ToolMove centres the hole on the cursor before the path is
                // drawn.
                iToolW = SettingData.SportLightSizeScale * msrch / 360;
                iToolH = SettingData.SportLightSizeScale * msrch / 360;
                rsToolC.InitTool(eTool, Win32Api.SwitchShape.Ellipse, Win32Api.SwitchLight.On, new Rect(0, 0, srcw, srch), new Rect(lpPoint.X, lpPoint.Y, iToolW, iToolH), (byte)SettingData.SportLightBkTran, 0, 0, 0);
                rsToolC.ToolMove(lpPoint.X - iToolW / 2, lpPoint.Y - iToolH / 2, new Rect((lpPoint.X - ox) / dpiScaleX - iToolW / dpiScaleX / 2, (lpPoint.Y - oy) / dpiScaleY - iToolH / dpiScaleY / 2, iToolW / dpiScaleX, iToolH / dpiScaleY));
                m_Visualdc = m_drawingVisual.RenderOpen();
                Color backcolor = Color.FromArgb((byte)SettingData.SportLightBkTran, 0, 0, 0);//透明度0-255
                m_Visualdc.DrawGeometry(new SolidColorBrush(backcolor), null, rsToolC.GetDrawPath());
                m_Visualdc.Close();
                this.Visibility = Visibility.Visible;
            }
            else if (eTool == Win32Api.SwitchTool.Magnifier)
            {
                // The magnifier rect is in physical screen pixels centred on the cursor; the
                // window background becomes the tool's background brush and the ellipse is filled
                // with its border brush.
                iToolW = SettingData.MagnifierSizeScale * msrch / 360;
                iToolH = SettingData.MagnifierSizeScale * msrch / 360;
                //把主窗体换成可变的形状同时把其放到工具类的DrawingVisual上显示出来
                rsToolC.InitTool(eTool, Win32Api.SwitchShape.Ellipse, Win32Api.SwitchLight.On, new Rect(0, 0, srcw, srch), new Rect(lpPoint.X - iToolW / 2, lpPoint.Y - iToolH / 2, iToolW, iToolH), 1, 0, 0, 0);
                rsToolC.ToolMove(lpPoint.X - iToolW / 2, lpPoint.Y - iToolH / 2, new Rect(lpPoint.X - iToolW / 2, lpPoint.Y - iToolH / 2, iToolW, iToolH));
                this.Background = rsToolC.GetBackgroundBrush();
                m_Visualdc = m_drawingVisual.RenderOpen();
                m_Visualdc.DrawEllipse(rsToolC.GetBorderBrush(), new System.Windows.Media.Pen(new SolidColorBrush(SettingData.MagnifierColor), 1), new Point((lpPoint.X - ox) / dpiScaleX, (lpPoint.Y - oy) / dpiScaleY), iToolW / 2 / dpiScaleX, iToolH / 2 / dpiScaleY);
                m_Visualdc.Close();
                this.Visibility = Visibility.Visible;
            }
            else if (eTool == Win32Api.SwitchTool.None)
            {
                // None only initialises the tool: nothing is drawn and visibility is unchanged,
                // though m_bStartTool is still set below.
                rsToolC.InitTool(eTool, Win32Api.SwitchShape.Ellipse, Win32Api.SwitchLight.On, new Rect(0, 0, srcw, srch), new Rect(lpPoint.X, lpPoint.Y, Border_Show.Width, Border_Show.Height), 0, 0, 0, 0);
            }
            m_bStartTool = true;
        }

        public void RSUseToolCutSrceen()
        {
            // Same 500 ms lock as hotkey 10119; requests arriving while m_ihotkeyM is 1 are
            // dropped.
            if (m_ihotkeyM == 0)
            {
                m_ihotkeyM = m_ihotkeyM + 1;
                SaveImgToFilePath();

                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_UseKey4P);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                dispatcherTimer.Start();
            }

        }

        /// <summary>
        /// 批注工具 切换画笔属性
        /// </summary>
        public void RSUseToolAnnotaion()
        {
            //C#转调其他项目
            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
            {
                // With an external window, pen type 1 asks it (or the SendReceiveCopyMsg window)
                // for the pen-colour change, and pen type 2 cycles through _1078softMessage.
                if (RSPenType == 1) //如果是1077则调用绘画颜色方法
                {
                    if (CheckRSSoftTopmost()) //转原有注释方式
                    {
                        Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, 190, 0);
                    }
                    else
                    {
                        IntPtr hwindow = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                        SendCopyMsg("RSV7SmartPenPenColor", hwindow);
                    }
                }
                else if (RSPenType == 2)//如果是1078隐藏光标后不能切换涂改
                {
                    IntPtr hwindow = Win32Api.FindWindow("TfrmReSent", "EBoard");
                    // Incremented before use and reset to -1 after reaching 2: starting from 0,
                    // the indices sent are 1, 2, then 0, 1, 2 on each later round.
                    Cur_1078SwitchPenColorAndEraser++;
                    Win32Api.PostMessage(hwindow, 0x7f2, Win32Api._1078softMessage[Cur_1078SwitchPenColorAndEraser], 0);
                    if (Cur_1078SwitchPenColorAndEraser == 2)
                    {
                        Cur_1078SwitchPenColorAndEraser = -1;
                    }
                }
            }
            else
            {
                // In-process case: the window list is searched by title because the field alone
                // does not show whether the window is still open; only when both agree are the
                // draw attributes changed, and nothing is opened here.
                bool bFind = false;
                foreach (System.Windows.Window wind in System.Windows.Application.Current.Windows)
                {
                    if (wind.Title == "RSAnnotation")
                    {
                        bFind = true;
                        Win32Api.OutputDebugString("find Annotaion window");
                        break;
                    }
                }
                if (m_rsAnnotation != null && bFind)
                {
                    m_rsAnnotation.SetDrawAttributes();
                }
            }
        }
        public void RSSwitchToolAnnotaion()
        {
            //C#转调其他项目
            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
            {
                // With an external window only pen type 1 gets a command; pen type 2 does nothing
                // here.
                if (RSPenType == 1) //如果是1077则调用绘画颜色方法
                {
                    if (CheckRSSoftTopmost()) //转原有注释方式
                    {
                        Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, 190, 0);
                    }
                    else
                    {
                        IntPtr hwindow = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                        SendCopyMsg("RSV7SmartPenPenColor", hwindow);
                    }
                }
            }
            else
            {
                bool bFind = false;
                foreach (System.Windows.Window wind in System.Windows.Application.Current.Windows)
                {
                    if (wind.Title == "RSAnnotation")
                    {
                        bFind = true;
                        Win32Api.OutputDebugString("find Annotaion window");
                        break;
                    }
                }
                // Open with FbIsOnAnnotation true: close it. Open with it false: nothing happens.
                // Not found: a new window is created with SetBackColor(true). RSUseToolBlack
                // mirrors this, closing when FbIsOnAnnotation is false and creating with
                // SetBackColor(false), sharing m_rsAnnotation.
                if (m_rsAnnotation != null && bFind)
                {
                    if (m_rsAnnotation.FbIsOnAnnotation)
                    {

                        Win32Api.OutputDebugString("close Annotaion window");
                        m_rsAnnotation.Close();
                        m_rsAnnotation = null;
                        GC.Collect();
                        Win32Api.OutputDebugString(" Annotaion window null");
                        return;
                    }
                }
                else
                {
                    // A non-null field whose window is no longer listed is simply overwritten by
                    // the new window.
                    Win32Api.OutputDebugString("new Annotation windows");
                    m_rsAnnotation = new RSAnnotation();
                    m_rsAnnotation.MainWindowHandle(this);
                    m_rsAnnotation.SetBackColor(true);
                    // Show returns at once, so the keyboard hook callback that opened the window
                    // returns without waiting for it to close.
                    m_rsAnnotation.Show();
                }
            }
        }
        public void RSCloseToolAnnotaion()
        {
            // Closes only when the field is set and a window titled RSAnnotation is open;
            // otherwise it logs and leaves the field unchanged.
            bool bFind = false;
            foreach (System.Windows.Window wind in System.Windows.Application.Current.Windows)
            {
                if (wind.Title == "RSAnnotation")
                {
                    bFind = true; 
                    Win32Api.OutputDebugString("find Annotaion window");
                    break;
                }
            }
            if (m_rsAnnotation != null && bFind)
            {
                Win32Api.OutputDebugString("close Annotaion window");
                m_rsAnnotation.Close();
                m_rsAnnotation = null;
                GC.Collect();
                return;
                
            }
            Win32Api.OutputDebugString("close Annotaion window error not find the windows");
        }

        /// <summary>
        /// 批注窗体关闭时释放引用
        /// </summary>
        public void RSSetAnnotaionNull()
        {
            // Only the reference is dropped; the window itself is not closed here.
            if (m_rsAnnotation != null)
            {
                m_rsAnnotation = null;
                GC.Collect();
            }
        }
        /// <summary>
        /// 发送字符串消息
        /// </summary>
        /// <param name="sMsg"></param>
        /// <param name="desHandle"></param>
        public void SendCopyMsg(string sMsg, IntPtr desHandle)
        {
            // Counts bytes in the system ANSI code page, matching the LPStr marshalling of lpData,
            // and adds 1 for the terminating NUL; "RSV7SmartPenEraser" is 18 bytes, so cData is
            // 19.
            int count = System.Text.Encoding.Default.GetBytes(sMsg).Length;

            COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)100;
            cds.lpData = sMsg;
            cds.cData = count + 1;
            // SendMessage waits for the receiver, so the UI thread is blocked until that window
            // has handled the data.
            SendMessage(desHandle, WM_COPYDATA, 0, ref cds);
        }
        public void RSUseToolBlack()
        {
            //C#转调其他项目
            if (CheckRSSoftTopmost() || CheckJSMSoftTopmost())
            {
                // With an external window only pen type 1 gets a command, the same pen-colour
                // command RSUseToolAnnotaion sends.
                if (RSPenType == 1) //如果是1077则调用绘画颜色方法
                {
                    if (CheckRSSoftTopmost()) //转原有注释方式
                    {
                        Win32Api.PostMessage(Win32Api.FindWindow("TfrmReSent", "EBoard"), 0x7f2, 190, 0);
                    }
                    else
                    {
                        IntPtr hwindow = Win32Api.FindWindow(null, "SendReceiveCopyMsg");
                        SendCopyMsg("RSV7SmartPenPenColor", hwindow);
                    }
                }
            }
            else
            {
                bool bFind = false;
                foreach (System.Windows.Window wind in System.Windows.Application.Current.Windows)
                {
                    if (wind.Title == "RSAnnotation")
                    {
                        bFind = true;
                        Win32Api.OutputDebugString("find Annotaion window");
                        break;
                    }
                }
                if (m_rsAnnotation != null && bFind)
                {
                    if (!m_rsAnnotation.FbIsOnAnnotation)
                    {
                        Win32Api.OutputDebugString("close Annotaion window");
                        m_rsAnnotation.Close();
                        m_rsAnnotation = null;
                        GC.Collect();
                        Win32Api.OutputDebugString(" Annotaion window null");
                        return;//允许的加载窗体
                    }
                }
                else
                {
                    Win32Api.OutputDebugString("new Annotation windows");
                    m_rsAnnotation = new RSAnnotation();
                    m_rsAnnotation.MainWindowHandle(this);
                    m_rsAnnotation.SetBackColor(false);
                    m_rsAnnotation.Show();
                }
            }
        }
        public void RSCloseToolBlack()
        {
            // Same check as RSCloseToolAnnotaion; when both run one after the other, the second
            // finds the field null and only logs.
            bool bFind = false;
            foreach (System.Windows.Window wind in System.Windows.Application.Current.Windows)
            {
                if (wind.Title == "RSAnnotation")
                {
                    bFind = true;
                    Win32Api.OutputDebugString("find Annotaion window");
                    break;
                }
            }
            if (m_rsAnnotation != null && bFind)
            {
                Win32Api.OutputDebugString("close Annotaion window");
                m_rsAnnotation.Close();
                m_rsAnnotation = null;
                GC.Collect();
                return;

            }
            Win32Api.OutputDebugString("close Annotaion window error not find the windows");
        }

        /// <summary>
        /// 多用户切换获取用户桌面路径
        /// </summary>
        /// <returns></returns>
        private bool ImpersonateLoggedOnUserWrapper()
        {
            // Resolves the desktop of the user in the active console session: with a session token
            // it impersonates that user, reads the desktop folder for the token, creates Pen
            // Captures there and reverts. Without a token it uses the current user's desktop.
            // Returns true only on the impersonated path; if the token is found but impersonation
            // fails, no path is set and false is returned.
            Int32 sessionId = Win32Api.WTSGetActiveConsoleSessionId();
            IntPtr UserToken = IntPtr.Zero;

            StringBuilder sbPath = new StringBuilder(255);
            if (Win32Api.WTSQueryUserToken(sessionId, out UserToken) == true)
            {
                if (Win32Api.ImpersonateLoggedOnUser(UserToken) == true)
                {
                    Win32Api.SHGetFolderPath(IntPtr.Zero, (int)Win32Api.CSIDL.DESKTOP, UserToken, 0, sbPath);
                    m_strDosktopPath = sbPath.ToString();
                    m_strDosktopPath += "\\Pen Captures";

                    if (!Directory.Exists(m_strDosktopPath))
                    {
                        Directory.CreateDirectory(m_strDosktopPath);
                    }

                    Win32Api.RevertToSelf();//线程完成任务后 恢复为当前登录者
                    return true;
                }
            }
            else
            {
                Win32Api.SHGetFolderPath(IntPtr.Zero, (int)Win32Api.CSIDL.DESKTOP, IntPtr.Zero, 0, sbPath);
                m_strDosktopPath = sbPath.ToString();
                m_strDosktopPath += "\\Pen Captures";

                if (!Directory.Exists(m_strDosktopPath))
                {
                    Directory.CreateDirectory(m_strDosktopPath);
                }
            }
            // RevertToSelf also runs on the fallback path, where no impersonation was started.
            Win32Api.RevertToSelf();//线程完成任务后 恢复为当前登录者
            return false;
        }
        /// <summary>
        /// 截图保存到桌面目录中
        /// </summary>
        private void SaveImgToFilePath()
        {
            // Captures go into a per-day folder named by four-digit year and two-digit month and
            // day; the file name adds hours, minutes and seconds, so two captures within the same
            // second get the same name.
            string sTime = string.Format("{0:D4}{1:D2}{2:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            string strFilePath = m_strDosktopPath + "\\" + sTime;

            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }


            // Copies the whole virtual screen from its origin, including the overlay if it is
            // visible at that moment.
            Bitmap bitmap = new Bitmap(srcw, srch);
            Graphics g = Graphics.FromImage(bitmap);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;//HighQuality
            
            g.CopyFromScreen(ox, oy, 0, 0, new System.Drawing.Size(srcw, srch));

            string imgName = String.Format("{0}\\{1:D4}{2:D2}{3:D2}{4:D2}{5:D2}{6:D2}.png", strFilePath, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            bitmap.Save(imgName);
            g.Dispose();
            bitmap.Dispose();

            // A prompt appears only when the user setting allows it; the shared
            // Win32Api.m_promptWindow is replaced each time.
            if (SettingData.ifShowPromptWindow == 1)
            {
                Win32Api.m_promptWindow = new PromptWindow();
                Win32Api.m_promptWindow.Owner = this;
                Win32Api.m_promptWindow.setString((string)System.Windows.Application.Current.FindResource("PromptScreenshot"));
                Win32Api.m_promptWindow.Show();
            }
        }

        /// <summary>
        /// 通知写入板软件设备连接状态
        /// </summary>
        /// <param name="bReg"></param>
        private void RegRSWriteBoardSoft(bool bReg)
        {
            // Shows a connect or disconnect prompt, posts the matching command to the external
            // window when it exists, and sets the tray icon; disconnecting also closes the
            // annotation window, the running tool and the black screen, in that order.
            IntPtr hwindow = Win32Api.FindWindow("TfrmReSent", "EBoard");
            if (bReg)
            {
                if (SettingData.ifShowPromptWindow == 1)
                {
                    Win32Api.m_promptWindow = new PromptWindow();
                    Win32Api.m_promptWindow.Owner = this;
                    Win32Api.m_promptWindow.setString((string)System.Windows.Application.Current.FindResource("PromptDeviceConnect"));
                    Win32Api.m_promptWindow.Show();
                }
                if (hwindow != IntPtr.Zero)
                {
                    Win32Api.PostMessage(hwindow, 0x07f2, 250, 0x911);  //红笔触控精灵提供
                }
                reSetNotifyIcon(true);
            }
            else
            {

                if (SettingData.ifShowPromptWindow == 1)
                {
                    Win32Api.m_promptWindow = new PromptWindow();
                    Win32Api.m_promptWindow.Owner = this;
                    Win32Api.m_promptWindow.setString((string)System.Windows.Application.Current.FindResource("PromptDeviceDisConnect"));
                    Win32Api.m_promptWindow.Show();
                }

                if (hwindow != IntPtr.Zero)
                {
                    Win32Api.PostMessage(hwindow, 0x07f2, 0, 0x119);//关闭并设置节点
                }
                //如果没有连接写入板就关闭笔
                reSetNotifyIcon(false);

                // The three close calls work on independent state, so each runs even if the ones
                // before found nothing to close.
                RSCloseToolAnnotaion();
                RSCloseUseTool();
                RSCloseToolBlack();
            }

        }

        /// <summary>
        /// 根据连接状态设置托盘图标
        /// </summary>
        /// <param name="bConnect"></param>
        private void reSetNotifyIcon(bool bConnect)
        {
            // The icon shown so far is released once the new one is set.
            Icon oldIcon = notifyIcon.Icon;
            // Tooltip text and icon both come from application resources; notifyIcon must already
            // exist when this runs.
            if (bConnect)
            {
                notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayPenConnect");

                // A new Icon is built from the embedded pack resource on every call. Icon copies
                // the stream's bytes, so the stream is closed straight after.
                using (Stream stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Image/智能笔启动图标1.ico")).Stream)
                {
                    notifyIcon.Icon = new Icon(stream);
                }
            }
            else
            {
                notifyIcon.Text = (string)System.Windows.Application.Current.FindResource("TrayPenDisConnect");

                using (Stream stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Image/智能笔启动图标2.ico")).Stream)
                {
                    notifyIcon.Icon = new Icon(stream);
                }
            }
            if (oldIcon != null)
            {
                oldIcon.Dispose();
            }
        }
        private void RS_OpenWhiteBoard()
        {
            // Posts a fixed command to the external window found by class TfrmReSent and title
            // EBoard; the E combination uses this for pen type 2.
            IntPtr hwindow = Win32Api.FindWindow("TfrmReSent", "EBoard");
            Win32Api.PostMessage(hwindow, 0x07f2, 33, 0);
        }
    }
}
