using System;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using GarraRel.NewSetting;

namespace Magnifier
{
    public partial class App
    {
        /// <summary>
        /// Values shared by the pen classes of the newer version. Its own static constructor
        /// builds them on first use, apart from App's start.
        /// </summary>
        public static class PublicValue
        {
            /// <summary>
            /// The .exe's folder and a folder for data shared by all users, each ending in '\'.
            /// </summary>
            public static string FsAppPath;
            public static string FsCommonPath;

            /// <summary>
            /// Physical pixels per WPF unit (system DPI / 96), and WPF units per physical pixel.
            /// </summary>
            public static double DpiScal;
            public static double TrueDpiScal;

            /// <summary>
            /// Pixel sizes of the first two screens; 0 for a screen that is not there.
            /// </summary>
            public static int Screen1Width;
            public static int Screen1Height;
            public static int Screen2Width;
            public static int Screen2Height;

            public static SmartPenSetting FoSmartPenSetting;

            static PublicValue()
            {
                FsAppPath = AppDomain.CurrentDomain.BaseDirectory;
                FsCommonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Magnifier") + "\\";
                MyCreateDir(FsCommonPath, true);

                PropertyInfo pDpiX = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
                DpiScal = (int)pDpiX.GetValue(null, null) / 96.0;
                TrueDpiScal = 1 / DpiScal;

                System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
                Screen1Width = screens[0].Bounds.Width;
                Screen1Height = screens[0].Bounds.Height;
                if (screens.Length > 1)
                {
                    Screen2Width = screens[1].Bounds.Width;
                    Screen2Height = screens[1].Bounds.Height;
                }

                // LoadSetting falls back to the defaults when the file is absent.
                FoSmartPenSetting = new SmartPenSetting();
                FoSmartPenSetting.FsSettingPath = FsCommonPath + "SmartPenSetting.json";
                FoSmartPenSetting.LoadSetting();
            }

            /// <summary>
            /// Creates the folder if it is missing; bAllUsers lets every user of the machine write in
            /// the new folder.
            /// </summary>
            public static void MyCreateDir(string path, bool bAllUsers)
            {
                if (Directory.Exists(path))
                {
                    return;
                }
                DirectoryInfo dir = Directory.CreateDirectory(path);
                if (bAllUsers)
                {
                    DirectorySecurity security = dir.GetAccessControl();
                    security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                        FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.None, AccessControlType.Allow));
                    dir.SetAccessControl(security);
                }
            }
        }
    }
}
