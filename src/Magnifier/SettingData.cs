using System;
using System.Windows;
using System.Windows.Media;
using WpfApp1;

namespace Magnifier
{
    /// <summary>
    /// The settings in use, read from and written to IQPenSetting.xml by RSToolXmlClass.
    /// </summary>
    public static class SettingData
    {
        public static Win32Api.SwitchNewKeyFunction Key2C;
        public static Win32Api.SwitchNewKeyFunction Key2P;
        public static Win32Api.SwitchNewKeyFunction Key3C;
        public static Win32Api.SwitchNewKeyFunction Key3P;
        public static Win32Api.SwitchNewKeyFunction Key4C;
        public static Win32Api.SwitchTool Key4P;
        public static Win32Api.SwitchTool UsingTool;

        public static Color LaserPenColor;
        public static Color MagnifierColor;
        /// <summary>
        /// Tool diameters are size * primary screen height / 360.
        /// </summary>
        public static int LaserPenSizeScale;
        public static int MagnifierSizeScale;
        public static int SportLightSizeScale;
        /// <summary>
        /// Colour slider positions, 0 to 1275.
        /// </summary>
        public static int LaserPenColorValue;
        public static int MagnifierColorValue;
        /// <summary>
        /// Alpha of the spotlight's dark surround, 0 to 255.
        /// </summary>
        public static int SportLightBkTran;

        public static bool bRunGarneBexNaviation;
        /// <summary>
        /// True while IQPenSetting has started IQPenNavigation.exe.
        /// </summary>
        public static bool bRunIQTouchNaviation;

        public static int iAutoStart;
        public static int iUpdataSoft;
        public static int ifShowPromptWindow;
        public static int ifusingToolShowCursor;
        public static int ifirstRun;
        public static int iSelectLanguageIndex;

        /// <summary>
        /// Indices into Win32Api.SwitchPenColors and Win32Api.SwitchPenThickness.
        /// </summary>
        public static int indexPenColor0;
        public static int indexPenColor1;
        public static int indexPenColor2;
        public static int indexPenThickness;

        /// <summary>
        /// The colour of a 0..1275 colour-slider position, the same sweep for every tool.
        /// </summary>
        public static Color SilderValueToColor(Win32Api.SwitchTool tool, int value)
        {
            return GarraRel.NewSetting.SystemSetting.GetSoliderValueColor(value);
        }

        private static ResourceDictionary m_resourceDictionary;
        private static ResourceDictionary m_languageDictionary;

        public static void SetResourceDictionary(ResourceDictionary resource)
        {
            m_resourceDictionary = resource;
        }

        /// <summary>
        /// Merges the strings of iSelectLanguageIndex (0 English, 1 Chinese, any other English)
        /// into the application's resources and the kept dictionary, in place of the previous
        /// language, so FindResource and DynamicResource see the new texts at once.
        /// </summary>
        public static void SetLanguage()
        {
            string name = iSelectLanguageIndex == 1 ? "zh-CN" : "en-US";
            ResourceDictionary language = new ResourceDictionary();
            language.Source = new Uri("pack://application:,,,/Language/" + name + ".xaml");
            foreach (ResourceDictionary dictionary in new ResourceDictionary[] { Application.Current.Resources, m_resourceDictionary })
            {
                if (dictionary != null)
                {
                    dictionary.MergedDictionaries.Remove(m_languageDictionary);
                    dictionary.MergedDictionaries.Add(language);
                }
            }
            m_languageDictionary = language;
        }
    }
}
