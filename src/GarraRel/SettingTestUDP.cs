using System.Windows;
using GarraRel.NewSetting;

namespace GarraRel
{
    /// <summary>
    /// Key test mode: while FbOnKeyTest is set, the pen's key handlers only report the key to the
    /// key-test panel of SystemSetting2.
    /// </summary>
    public static class SettingTestUDP
    {
        public static bool FbOnKeyTest;

        /// <summary>
        /// key 1 to 4 are keys 1 to 4 and 5 is key C.
        /// </summary>
        public static void TestKey(int key, string caption)
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window is SystemSetting2)
                {
                    ((SystemSetting2)window).TestKey(key, caption);
                }
            }
        }
    }
}
