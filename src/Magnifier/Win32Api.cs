/*
 * Gathers the Windows imports, message and key numbers, structs and shared enums and tables that
 * the pen program uses. Most members are plain declarations used elsewhere. The enum values that
 * settings store as ints, and the positions that index SwitchPenColors and SwitchPenThickness,
 * must keep their numbers. RegDevice is the only method with a body: it fills a device-interface
 * filter and registers a window for it. The window is then told of arrivals and removals through
 * WM_DEVICECHANGE, with DBT_DEVICEARRIVAL or DBT_DEVICEREMOVECOMPLETE in wParam.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media;
using Magnifier;

namespace WpfApp1
{
    /// <summary>
    /// Win32 calls, message numbers and the shared enums and tables of the pen program.
    /// </summary>
    public static class Win32Api
    {
        #region 枚举
        /// <summary>
        /// Stored as an int in IQPenSetting.xml. LightPen, SportLight and Magnifier are the item
        /// order of SystemSetting's long-press combo box. DefaultTool is the laser dot tool.
        /// </summary>
        public enum SwitchTool
        {
            /// <summary>
            /// None is -1, which lies outside the 0-based combo order, so a stored -1 maps to no
            /// tool rather than to any combo item.
            /// </summary>
            None = -1,
            LightPen = 0,
            SportLight = 1,
            Magnifier = 2,
            /// <summary>
            /// Members without explicit values follow on from Magnifier: LightPenAndMagnifier is 3,
            /// LightPenAndSportLight 4, SportLightAndMagnifier 5 and All 6. Inserting a member
            /// above them would renumber stored values.
            /// </summary>
            LightPenAndMagnifier,
            LightPenAndSportLight,
            SportLightAndMagnifier,
            All,
            /// <summary>
            /// DefaultTool shares the value 0 with LightPen, so ToString or parsing back from 0 may
            /// give either name.
            /// </summary>
            DefaultTool = LightPen
        }

        /// <summary>
        /// Stored as an int; the order is that of the key-function combo boxes.
        /// </summary>
        public enum SwitchNewKeyFunction
        {
            /// <summary>
            /// Because None is 0, default(SwitchNewKeyFunction) and any zeroed field mean no
            /// function.
            /// </summary>
            None = 0,
            Play = 1,
            Pause = 2,
            Black = 3,
            CutScreen = 4
        }

        public enum SwitchKey
        {
            /// <summary>
            /// These names match the Key2C to Key4P fields of SettingData, where Key4P is a
            /// SwitchTool rather than a key function.
            /// </summary>
            Key2C,
            Key2P,
            Key3C,
            Key3P,
            Key4C,
            Key4P
        }

        /// <summary>
        /// 1 is a circle and 2 a rectangle, as MainWindow.rsshape.
        /// </summary>
        public enum SwitchShape
        {
            Ellipse = 1,
            Rectangle = 2
        }

        public enum SwitchLight
        {
            On,
            Off
        }

        public enum SwitchKeyFunction
        {
            Black,
            ClearScreen
        }

        public enum SwitchMeettingKeyFunction
        {
            None,
            Pgup,
            Pgdn,
            Black,
            Pptmode
        }

        /// <summary>
        /// The byte base lets a member be cast straight to keybd_event's bVk. The values are the
        /// virtual-key codes of Shift, Control, Alt, Page Up, Page Down and F5.
        /// </summary>
        public enum SwitchKeyCode : byte
        {
            VK_SHIFT = 0x10,
            VK_CONTROL = 0x11,
            VK_MENU = 0x12,
            VK_PRIOR = 0x21,
            VK_NEXT = 0x22,
            VK_F5 = 0x74
        }

        public enum CSIDL
        {
            DESKTOP = 0x0000
        }

        /// <summary>
        /// With Flags, Ctrl | Shift combines to 6 for RegisterHotKey's fsModifiers. The values 1, 2
        /// and 4 are those of the Win32 MOD_ALT, MOD_CONTROL and MOD_SHIFT.
        /// </summary>
        [Flags]
        public enum KeyModifiers
        {
            None = 0,
            Alt = 1,
            Ctrl = 2,
            Shift = 4
        }

        public enum SwitchMode
        {
            OldMode,
            NewModeV2
        }

        public enum SwitchKeyPage
        {
            Key1CPage,
            Key1PPage,
            Key2CPage,
            Key2PPage,
            Key3CPage,
            Key3PPage,
            Key4CPage,
            Key4PPage,
            KeyPageSportlight,
            KeyPageMagnifier,
            KeyPageLaserPen
        }

        public enum SystemMetrics
        {
            /// <summary>
            /// SM_XVIRTUALSCREEN and SM_YVIRTUALSCREEN also exist as int constants below, since
            /// GetSystemMetrics has an overload for each form.
            /// </summary>
            SM_CXSCREEN = 0,
            SM_CYSCREEN = 1,
            SM_CXFULLSCREEN = 16,
            SM_CYFULLSCREEN = 17,
            SM_XVIRTUALSCREEN = 76,
            SM_YVIRTUALSCREEN = 77
        }
        #endregion

        #region 结构
        /// <summary>
        /// Sequential layout keeps the declared field order, so the marshalled layout matches the
        /// Win32 struct of the same shape.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// This is the layout that lParam points to in a WH_MOUSE_LL callback. For wheel messages,
        /// mouseData carries the wheel delta in its high word.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MouseLLHookStruct
        {
            public POINT pt;
            public int mouseData;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// This is the layout that lParam points to in a WH_KEYBOARD_LL callback. vkCode is the
        /// virtual key that is compared with the VK_ and K_ constants.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct KeyboardHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// Every device-change lParam begins with this header, so dbch_devicetype must be read
        /// first. It has to equal DBT_DEVTYP_DEVICEINTERFACE before the message is read as
        /// DEV_BROADCAST_DEVICEINTERFACE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HDR
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
        }

        /// <summary>
        /// dbcc_name holds the device path as UTF-16 text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// The fixed 256-byte inline array makes the struct's marshalled size constant, and
            /// RegDevice puts that size into dbcc_size. The array holds at most 128 UTF-16
            /// characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] dbcc_name;
        }

        /// <summary>
        /// cbSize must be set to Marshal.SizeOf of this struct before ShellExecuteEx is called.
        /// CharSet.Auto matches the Auto import of that call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct Shellexecuteinfo
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        /// <summary>
        /// The delegate handed to SetWindowsHookEx must stay referenced for as long as the hook is
        /// installed. Otherwise the garbage collector can reclaim it while native code still calls
        /// it.
        /// </summary>
        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);
        #endregion

        #region 常量
        /// <summary>
        /// Passing HWND_TOPMOST as hWndInsertAfter with SWP_NOSIZE | SWP_NOMOVE puts a window above
        /// the non-topmost ones without changing its position or size.
        /// </summary>
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;

        public const uint MOUSEEVENTF_MOVE = 0x0001;
        public const uint MOUSEEVENTF_LEFTDOWN = 0x0002;
        public const uint MOUSEEVENTF_LEFTUP = 0x0004;
        /// <summary>
        /// With MOUSEEVENTF_ABSOLUTE, mouse_event's dx and dy are normalised to 0..65535 across the
        /// primary screen. For example, pixel 960 on a 1920-wide screen gives 960 * 65535 / 1920,
        /// about 32767.
        /// </summary>
        public const uint MOUSEEVENTF_ABSOLUTE = 0x8000;
        public const uint KEYEVENTF_KEYUP = 0x0002;

        public const int WM_DESTROY = 0x0002;
        public const int WM_PAINT = 0x000F;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        public const int WM_SYSKEYDOWN = 0x0104;
        public const int WM_SYSKEYUP = 0x0105;
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_DEVICECHANGE = 0x0219;
        public const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// These arrive as wParam of WM_DEVICECHANGE once RegDevice has registered the window.
        /// lParam then points at a DEV_BROADCAST_HDR.
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        public const int WH_KEYBOARD_LL = 13;
        public const int WH_MOUSE_LL = 14;

        /// <summary>
        /// The virtual-screen origin is negative when a monitor sits left of or above the primary
        /// one. The width and height span all monitors.
        /// </summary>
        public const int SM_XVIRTUALSCREEN = 76;
        public const int SM_YVIRTUALSCREEN = 77;
        public const int SM_CXVIRTUALSCREEN = 78;
        public const int SM_CYVIRTUALSCREEN = 79;

        /// <summary>
        /// For A to Z, the uppercase ASCII codes equal the virtual-key codes, so the K_ letters can
        /// be compared with a hook's vkCode directly.
        /// </summary>
        public const int K_Escape = 0x1B;
        public const int VK_PRIOR = 0x21;
        public const int VK_NEXT = 0x22;
        public const int VK_F5 = 0x74;
        /// <summary>
        /// Low-level keyboard hooks report these left and right codes in vkCode, not the generic
        /// Shift, Control and Alt codes of SwitchKeyCode.
        /// </summary>
        public const int VK_LSHIFT = 0xA0;
        public const int VK_RSHIFT = 0xA1;
        public const int VK_LCONTROL = 0xA2;
        public const int VK_RCONTROL = 0xA3;
        public const int VK_LMENU = 0xA4;
        public const int VK_RMENU = 0xA5;

        public const int K_A = 0x41;
        public const int K_B = 0x42;
        public const int K_D = 0x44;
        public const int K_E = 0x45;
        public const int K_G = 0x47;
        public const int K_I = 0x49;
        public const int K_J = 0x4A;
        public const int K_M = 0x4D;
        public const int K_N = 0x4E;
        public const int K_R = 0x52;
        public const int K_S = 0x53;
        public const int K_T = 0x54;
        public const int K_Y = 0x59;
        #endregion

        #region 静态数据
        /// <summary>
        /// Pen colours in the order of SystemSetting's swatches ColorSel1 to ColorSel8; the stored
        /// PenColor0..2 index this array.
        /// </summary>
        public static readonly Color[] SwitchPenColors =
        {
            Color.FromArgb(0xFF, 0x00, 0x00, 0x00),
            Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),
            Color.FromArgb(0xFF, 0xFF, 0x00, 0x00),
            Color.FromArgb(0xFF, 0x00, 0x9E, 0xF8),
            Color.FromArgb(0xFF, 0x82, 0xFF, 0x20),
            Color.FromArgb(0xFF, 0xFF, 0xCC, 0x0D),
            Color.FromArgb(0xFF, 0xED, 0x18, 0xFF),
            Color.FromArgb(0xFF, 0x9C, 0x1F, 0xFF)
        };

        /// <summary>
        /// Pen widths indexed by the stored PenThickness 0..3.
        /// </summary>
        public static readonly int[] SwitchPenThickness = { 4, 8, 12, 16 };

        /// <summary>
        /// PaintSetting's rows: three pen-colour slots, eight colours and four widths, and the
        /// ring colour of the selected one.
        /// </summary>
        public const int g_PensColor = 3;
        /// <summary>
        /// g_SelectColors equals the length of SwitchPenColors and g_PenTickness the length of
        /// SwitchPenThickness, so a table and its count must change together.
        /// </summary>
        public const int g_SelectColors = 8;
        public const int g_PenTickness = 4;
        public static readonly Color g_BorderSelect = Color.FromArgb(0xFF, 0x1E, 0x90, 0xFF);

        // Command codes posted to the whiteboard program's EBoard window with message 0x7F2.
        // isoftMessage is indexed by SwitchKeyFunction, isoftMessageV3 by SwitchKeyFunction and
        // SwitchNewKeyFunction, _1078softMessage by the pen-colour/eraser cycle 1, 2, 0. The
        // codes are those the program posts itself (22 loads the eraser, 190 changes the pen
        // colour); no file gives a code for clear screen, play or none, so those entries are 0.
        public static int[] isoftMessage = { 0, 0 };
        /// <summary>
        /// Its five entries line up with the SwitchNewKeyFunction values 0 to 4.
        /// </summary>
        public static int[] isoftMessageV3 = { 0, 0, 0, 0, 0 };
        /// <summary>
        /// Following the cycle 1, 2, 0, the first two steps post 190 and the third posts 22.
        /// </summary>
        public static int[] _1078softMessage = { 22, 190, 190 };

        /// <summary>
        /// The latest prompt window shown.
        /// </summary>
        public static PromptWindow m_promptWindow;
        #endregion

        #region API
        /// <summary>
        /// Both overloads call the same export; the SystemMetrics enum marshals as its int value.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(SystemMetrics nIndex);

        [DllImport("user32.dll")]
        public static extern bool SetSystemCursor(IntPtr hcur, uint id);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadCursorFromFile(string lpFileName);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// Both calls inject input into the system queue. keybd_event with flags 0 presses a key
        /// and with KEYEVENTF_KEYUP releases it, so each press needs a matching release.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, int dwExtraInfo);

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// PostMessage queues the message and returns at once, without waiting for the target
        /// window to handle it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// The returned hook handle is 0 on failure. The same handle is what CallNextHookEx and
        /// UnhookWindowsHookEx take.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string lpModuleName);

        /// <summary>
        /// A negative result, meaning the high bit is set, means the key is currently down.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, System.Windows.Forms.Keys vk);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The token from WTSQueryUserToken is a handle that must be closed with CloseHandle. An
        /// impersonation started by ImpersonateLoggedOnUser lasts on that thread until
        /// RevertToSelf.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WTSGetActiveConsoleSessionId();

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQueryUserToken(int sessionId, out IntPtr phToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

        [DllImport("advapi32.dll")]
        public static extern bool RevertToSelf();

        /// <summary>
        /// The result is an HRESULT that is 0 on success. pszPath needs a capacity of at least 260
        /// characters; nFolder takes CSIDL values such as DESKTOP.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern bool ShellExecuteEx(ref Shellexecuteinfo lpExecInfo);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE notificationFilter, int flags);

        /// <summary>
        /// Asks for WM_DEVICECHANGE on arrival and removal of HID device interfaces, whose
        /// dbcc_name then carries the \\?\HID#VID_xxxx&PID_xxxx path.
        /// </summary>
        public static void RegDevice(IntPtr hwnd)
        {
            // The filter's device type, class GUID and size are what select the notifications.
            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");
            // The name array is allocated at its full 256 bytes so that the ByValArray field
            // marshals with its declared length.
            filter.dbcc_name = new byte[256];
            // SizeOf gives the marshalled size, including the 256-byte name, which
            // RegisterDeviceNotification checks against the filter.
            filter.dbcc_size = Marshal.SizeOf(filter);
            RegisterDeviceNotification(hwnd, ref filter, 0);//DEVICE_NOTIFY_WINDOW_HANDLE
        }
        #endregion
    }
}
