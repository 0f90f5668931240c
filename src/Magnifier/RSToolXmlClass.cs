/*
 * Loads and saves pen settings as XML in IQPenSetting.xml beside the executable, moving values in
 * both directions between the file and the static fields of SettingData. RSXmlRead takes three
 * flags from attributes on the root, then passes each child element to ReadSettingElements, which
 * copies the values it recognises by element name. RSXmlWrite builds a new PenSetting root with
 * the same three attributes and one Setting child holding every other value, then overwrites the
 * file. SettingData is the only state the two sides share, so a read followed by a write carries
 * settings over unchanged except FirstRun.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using WpfApp1;

namespace Magnifier
{
    public static class RSToolXmlClass
    {
        public static void RSXmlRead()
        {
            // RSXmlWrite builds the same path, so a read loads whatever the last save produced;
            // Load throws if the file is missing or is not well-formed XML.
            XDocument Doc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory + "\\IQPenSetting.xml");
            XElement Root = Doc.Root;
  
            // These flags are root attributes, not child elements. A missing attribute makes
            // Attribute return null, so reading Value throws, and text that is not an integer
            // makes Int32.Parse throw.
            SettingData.ifShowPromptWindow = Int32.Parse(Root.Attribute("ShowPrompt").Value);
            SettingData.ifusingToolShowCursor = Int32.Parse(Root.Attribute("ShowCursor").Value);
            // RSXmlWrite always stores 0 here, so after any save ifirstRun reads back as 0.
            SettingData.ifirstRun = Int32.Parse(Root.Attribute("FirstRun").Value);
            // Settings sit one level down. Each child of the root (Setting, in files written by
            // RSXmlWrite) goes to ReadSettingElements, which reads that child's own children.
            foreach (XElement Element in Root.Elements())
            {
                ReadSettingElements(Element );
            }
        }
        public static void RSXmlWrite()
        {
            // The document is built fresh in memory, so anything not written below is gone from
            // the file after a save, including any Key1C or Key1P elements.
            XElement root = new XElement("PenSetting");
            root.SetAttributeValue("ShowPrompt", SettingData.ifShowPromptWindow);
            root.SetAttributeValue("ShowCursor", SettingData.ifusingToolShowCursor);
            // The value is the constant 0 rather than a SettingData field, so saving marks the
            // first run as done.
            root.SetAttributeValue("FirstRun", 0);

            XElement element = new XElement("Setting");
            // Key enums are stored as their integer values. ReadSettingElements casts them back,
            // with Key4P restored as Win32Api.SwitchTool and the rest as
            // Win32Api.SwitchNewKeyFunction.
            element.SetElementValue("Key2C", (int)SettingData.Key2C);
            element.SetElementValue("Key2P", (int)SettingData.Key2P);
            element.SetElementValue("Key3C", (int)SettingData.Key3C);
            element.SetElementValue("Key3P", (int)SettingData.Key3P);
            element.SetElementValue("Key4C", (int)SettingData.Key4C);
            element.SetElementValue("Key4P", (int)SettingData.Key4P);
            element.SetElementValue("PenColor0", SettingData.indexPenColor0);
            element.SetElementValue("PenColor1", SettingData.indexPenColor1);
            element.SetElementValue("PenColor2", SettingData.indexPenColor2);
            element.SetElementValue("PenThickness", SettingData.indexPenThickness);
            element.SetElementValue("LaserPenSize", SettingData.LaserPenSizeScale);
            // Each color is stored twice, as its ...ColorValue integer and as separate R, G and B
            // bytes; the reader restores the integer and rebuilds the Color from the three bytes.
            element.SetElementValue("LaserPenColor", SettingData.LaserPenColorValue);
            element.SetElementValue("LaserPenColorR", SettingData.LaserPenColor.R);
            element.SetElementValue("LaserPenColorG", SettingData.LaserPenColor.G);
            element.SetElementValue("LaserPenColorB", SettingData.LaserPenColor.B);
            element.SetElementValue("MagnifierSize", SettingData.MagnifierSizeScale);
            element.SetElementValue("MagnifierColor", SettingData.MagnifierColorValue);
            element.SetElementValue("MagnifierColorR", SettingData.MagnifierColor.R);
            element.SetElementValue("MagnifierColorG", SettingData.MagnifierColor.G);
            element.SetElementValue("MagnifierColorB", SettingData.MagnifierColor.B);
            element.SetElementValue("SportLightSize", SettingData.SportLightSizeScale);
            element.SetElementValue("SportLightTran", SettingData.SportLightBkTran);
            element.SetElementValue("AutoStart", SettingData.iAutoStart);
            element.SetElementValue("Language", SettingData.iSelectLanguageIndex);
            element.SetElementValue("UpdataSoft", SettingData.iUpdataSoft);
            root.Add(element);

            string strPath = AppDomain.CurrentDomain.BaseDirectory;
            // Save replaces any existing file with this document.
            root.Save(strPath + "\\IQPenSetting.xml");
        }
        /// <summary>
        /// Element names are matched exactly, with no namespace, and names with no branch are
        /// skipped. Int32.Parse and Byte.Parse throw on text that is not a number, and Byte.Parse
        /// also throws for values outside 0 to 255. The exception reaches the caller, and fields
        /// assigned before the failing element keep their new values.
        /// </summary>
        private static void ReadSettingElements(XElement xroot)
        {
            // Components start at 255, so any component missing from the file comes out as 255.
            // With all three missing, LaserPenColor becomes opaque white (255, 255, 255).
            byte R = 255;
            byte G = 255;
            byte B = 255;
            // Magnifier components, with the same 255 defaults.
            byte R1 = 255;
            byte G1 = 255;
            byte B1 = 255;
            if (xroot != null)
            {
            foreach (XElement element in xroot.Elements())
            {
                if (element.Name == "Key1C" || element.Name == "Key1P")
                {
                    // these keys are not taken from the file
                }
                else if (element.Name == "PenColor0")
                {
                    SettingData.indexPenColor0 = Int32.Parse(element.Value);
                }
                else if (element.Name == "PenColor1")
                {
                    SettingData.indexPenColor1 = Int32.Parse(element.Value);
                }
                else if (element.Name == "PenColor2")
                {
                    SettingData.indexPenColor2 = Int32.Parse(element.Value);
                }
                else if (element.Name == "PenThickness")
                {
                    SettingData.indexPenThickness = Int32.Parse(element.Value);
                }
                else if(element.Name == "Key2C")
                {
                    SettingData.Key2C = (Win32Api.SwitchNewKeyFunction)Int32.Parse(element.Value);
                }
                else if (element.Name == "Key2P")
                {
                    SettingData.Key2P = (Win32Api.SwitchNewKeyFunction)Int32.Parse(element.Value);
                }
                else if(element.Name =="Key3C")
                {
                    SettingData.Key3C = (Win32Api.SwitchNewKeyFunction)Int32.Parse(element.Value);

                }
                else if (element.Name == "Key3P")
                {
                    SettingData.Key3P = (Win32Api.SwitchNewKeyFunction)Int32.Parse(element.Value);
                }
                else if (element.Name == "Key4C")
                {
                    SettingData.Key4C = (Win32Api.SwitchNewKeyFunction)Int32.Parse(element.Value);
                }
                else if (element.Name == "Key4P")
                {
                    // Unlike the other keys, Key4P is parsed into Win32Api.SwitchTool, so
                    // SettingPenMode labels it with the SwitchTool overload of GetLabelKeyShow.
                    SettingData.Key4P = (Win32Api.SwitchTool)Int32.Parse(element.Value);
                }
                else if(element.Name =="LaserPenSize")
                {
                    SettingData.LaserPenSizeScale = Int32.Parse(element.Value);
                }
                else if(element.Name == "LaserPenColor")
                {
                    SettingData.LaserPenColorValue = Int32.Parse(element.Value);
                }
                else if (element.Name == "LaserPenColorR")
                {
                    // Components are only collected inside the loop. The Color is built after the
                    // loop, so R, G and B may appear in any order.
                    R = Byte.Parse(element.Value);
                }
                else if (element.Name == "LaserPenColorG")
                {
                    G = Byte.Parse(element.Value);
                }
                else if (element.Name == "LaserPenColorB")
                {
                    B = Byte.Parse(element.Value);
                }
                else if(element.Name == "MagnifierSize")
                {
                    SettingData.MagnifierSizeScale = Int32.Parse(element.Value);

                }
                else if(element.Name == "MagnifierColor")
                {
                    SettingData.MagnifierColorValue = Int32.Parse(element.Value);
                }
                else if (element.Name == "MagnifierColorR")
                {
                    R1 = Byte.Parse(element.Value);
                }
                else if (element.Name == "MagnifierColorG")
                {
                    G1 = Byte.Parse(element.Value);
                }
                else if (element.Name == "MagnifierColorB")
                {
                    B1 = Byte.Parse(element.Value);
                }
                else if (element.Name == "SportLightSize")
                {
                    SettingData.SportLightSizeScale = Int32.Parse(element.Value);
                }
                else if (element.Name == "SportLightTran")
                {
                    SettingData.SportLightBkTran = Int32.Parse(element.Value);
                }else if (element.Name == "AutoStart")
                {
                    SettingData.iAutoStart = Int32.Parse(element.Value);
                }
                else if (element.Name == "Language")
                {
                    SettingData.iSelectLanguageIndex = Int32.Parse(element.Value);
                }
                else if (element.Name == "UpdataSoft")
                {
                    SettingData.iUpdataSoft = Int32.Parse(element.Value);
                   
                }
            }
            // This runs after the loop even when no color elements were found, so a child without
            // them resets both colors to the 255 defaults. RSXmlRead calls this method for every
            // child of the root, so a later child without colors overwrites colors set by an
            // earlier one. Alpha is fixed at 255, fully opaque.
            SettingData.LaserPenColor = System.Windows.Media.Color.FromArgb(255, R, G, B);
            SettingData.MagnifierColor = System.Windows.Media.Color.FromArgb(255, R1, G1, B1);
            }
        }
    }

}
