/*
 * Holds the smart-pen tool's settings as bindable properties: laser pen, magnifier, spotlight,
 * button-action choices, launch link, autostart and language. Each setter that changes a value
 * raises PropertyChanged for itself and for any derived size, brush or caption property, then
 * calls SaveSetting, which rewrites the whole JSON file at FsSettingPath. LoadSetting fills the
 * backing fields directly, so loading raises no notifications and writes nothing. FsSettingPath
 * must therefore be set before LoadSetting or any setter runs. Each caption property picks one of
 * two externally assigned strings, depending on whether its operation still equals its initial
 * value.
 */
using System;
using System.IO;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarraRel.NewSetting
{
    /// <summary>
    /// Most backing fields are public, and writing one directly skips both the change notification
    /// and the save that its property setter performs.
    /// </summary>
    public class SmartPenSetting : INotifyPropertyChanged
    {
        #region 自动以变量
        public  double _FiLaserPenSizeScale;
        public  double _FiLaserPenColorValue;
        public  Color _FiLaserColor;
        public  double _FiMagnifierSizeScale;
        public  double _FiMagnifierColorValue;
        public  Color _FiMagnifierColor;
        public  double _FiSportLightSize;
        public  double _FiSportLightTran;
        public string _FsKeyCLink;
        public bool _FbAutoStar;
        #endregion

        #region 系统及系统运维常量
        /// <summary>
        /// 开机自动启动系统注册表位置
        /// </summary>
        const string StartupRegistryKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// 开机自动启动系统应用程序名字
        /// </summary>
        const string AppName = "WelvaTix";
        #endregion

        /// <summary>
        /// Target of both LoadSetting and SaveSetting; the empty initial value has to be replaced
        /// before either is used.
        /// </summary>
        public string FsSettingPath = "";

        /// <summary>
        /// Operation names are compared as exact strings by the caption getters, so "PPTShow" here
        /// must match the literal in FsKey4LPOperateCap.
        /// </summary>
        public string _FsKey4LPOperate = "PPTShow";
        public string FsKey4LPOperate1Cap = "";
        public string FsKey4LPOperate2Cap = "";
        /// <summary>
        /// Null is ignored and an equal value does nothing, so a save happens only on a real
        /// change; the caption is re-announced because it depends on this value.
        /// </summary>
        public string FsKey4LPOperate
        {
            get
            {
                return _FsKey4LPOperate;
            }
            set
            {
                if (value == null)
                {
                    return;

                }
                if (_FsKey4LPOperate != value)
                {
                    _FsKey4LPOperate = value;
                    OnPropertyChanged("FsKey4LPOperate");
                    OnPropertyChanged("FsKey4LPOperateCap");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// Returns the first caption while the operation is still "PPTShow" and the second for any
        /// other value, including null loaded from a file without the key.
        /// </summary>
        public string FsKey4LPOperateCap //长按中键 操作
        {
            get
            {
                if (_FsKey4LPOperate == "PPTShow")
                {
                    return FsKey4LPOperate1Cap;
                }
                else
                {
                    return FsKey4LPOperate2Cap;
                }
            }

        }

        public string _FsKey3LPOperate = "ReturnDesk";
        public string FsKey3LPOperate1Cap = "";
        public string FsKey3LPOperate2Cap = "";
        /// <summary>
        /// Same pattern as FsKey4LPOperate: null ignored, change announces the caption too, then
        /// saves.
        /// </summary>
        public string FsKey3LPOperate
        {
            get
            {
                return _FsKey3LPOperate;
            }
            set
            {
                if (value == null)
                {
                    return;

                }
                if (_FsKey3LPOperate != value)
                {
                    _FsKey3LPOperate = value;
                    OnPropertyChanged("FsKey3LPOperate");
                    OnPropertyChanged("FsKey3LPOperateCap");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// First caption only while the operation is "ReturnDesk"; any other string selects the
        /// second.
        /// </summary>
        public string FsKey3LPOperateCap //长按右键 操作
        {
            get
            {
                if (_FsKey3LPOperate == "ReturnDesk")
                {
                    return FsKey3LPOperate1Cap;
                }
                else
                {
                    return FsKey3LPOperate2Cap;
                }
            }

        }

        public string _FsKey1LPOperate ="Eraser";
        public string FsKey1LPOperate1Cap = "";
        public string FsKey1LPOperate2Cap = "";
        /// <summary>
        /// Null ignored; a change notifies this property and its caption, then persists.
        /// </summary>
        public string FsKey1LPOperate//长按左键 操作
        {
            get
            {
                return _FsKey1LPOperate;
            }
            set
            {
                if (value == null)
                {
                    return;

                }
                if (_FsKey1LPOperate != value)
                {
                    _FsKey1LPOperate = value;
                    OnPropertyChanged("FsKey1LPOperate");
                    OnPropertyChanged("FsKey1LPOperateCap");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// First caption only while the operation is "Eraser".
        /// </summary>
        public string FsKey1LPOperateCap //长按左键 操作
        {
            get
            {
                if (_FsKey1LPOperate == "Eraser")
                {
                    return FsKey1LPOperate1Cap;
                }
                else
                {
                    return FsKey1LPOperate2Cap;
                }
            }

        }

        public string _FsKeyCClickOperate = "CutScreen";
        public string _FsKeyCLPOperate = "PenDraw";
        public string FsKeyCLPOperate1Cap = "";
        public string FsKeyCLPOperate2Cap = "";
        /// <summary>
        /// Null ignored; a change re-announces FsKeyCClickOperateCap and saves.
        /// </summary>
        public string FsKeyCClickOperate
        {
            get
            {
                return _FsKeyCClickOperate;
            }
            set
            {
                if (value == null)
                {
                    return;

                }
                if (_FsKeyCClickOperate != value)
                {
                    _FsKeyCClickOperate = value;
                    OnPropertyChanged("FsKeyCClickOperate");
                    OnPropertyChanged("FsKeyCClickOperateCap");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// Null ignored; a change re-announces FsKeyCLPOperateCap and saves.
        /// </summary>
        public string FsKeyCLPOperate//笔杆长按操作
        {
            get
            {
                return _FsKeyCLPOperate;
            }
            set
            {
                if (value == null)
                {
                    return;

                }
                if (_FsKeyCLPOperate != value)
                {
                    _FsKeyCLPOperate = value;
                    OnPropertyChanged("FsKeyCLPOperate");
                    OnPropertyChanged("FsKeyCLPOperateCap");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// First caption only while the long-press operation is "PenDraw".
        /// </summary>
        public string FsKeyCLPOperateCap //笔杆长按操作
        {
            get
            {
                if (_FsKeyCLPOperate == "PenDraw")
                {
                    return FsKeyCLPOperate1Cap;
                }
                else
                {
                    return FsKeyCLPOperate2Cap;
                }
            }

        }

        public string FsKeyCClickOperate1Cap = "";
        public string FsKeyCClickOperate2Cap = "";
        /// <summary>
        /// First caption only while the click operation is "CutScreen"; LoadSetting also clears
        /// FsKeyCLink in that case.
        /// </summary>
        public string FsKeyCClickOperateCap
        {
            get
            {
                if (_FsKeyCClickOperate == "CutScreen")
                {
                    return FsKeyCClickOperate1Cap;
                }
                else
                {
                    
                    return FsKeyCClickOperate2Cap;
                    
                }
            }

        }

        public string _FsKey2DCOperate ="ModeChange";
        public string FsKey2DCOperate1Cap = "";
        public string FsKey2DCOperate2Cap = "";
        /// <summary>
        /// Besides its own caption, this setter also announces FsKey2DCOperateCap2, because that
        /// property depends on the same value.
        /// </summary>
        public string FsKey2DCOperate
        {
            get
            {
                 return _FsKey2DCOperate;
            }
            set
            {
                if (value == null)
                {
                    return;

                }
                if (_FsKey2DCOperate != value)
                {
                     _FsKey2DCOperate = value;
                    OnPropertyChanged("FsKey2DCOperate");
                    OnPropertyChanged("FsKey2DCOperateCap");
                    OnPropertyChanged("FsKey2DCOperateCap2");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// First caption only while the double-click operation is "ModeChange".
        /// </summary>
        public string FsKey2DCOperateCap
        {
            get
            {
                if (_FsKey2DCOperate == "ModeChange")
                {
                    return FsKey2DCOperate1Cap;
                }
                else
                {
                    return FsKey2DCOperate2Cap;
                }
            }

        }
        public string FsKey2DCOperate3Cap = "";
        /// <summary>
        /// Supplies a third caption only for "ModeChange"; every other operation yields an empty
        /// string.
        /// </summary>
        public string FsKey2DCOperateCap2
        {
            get
            {
                if (_FsKey2DCOperate == "ModeChange")
                {
                    return FsKey2DCOperate3Cap;
                }
                else
                {
                    return "";
                }
            }

        }

        public double FiLaserPenSizeScale
        {
            get
            {
                return _FiLaserPenSizeScale;
            }
            set
            {
                if (_FiLaserPenSizeScale != value)
                {
                    _FiLaserPenSizeScale = value;
                    OnPropertyChanged("FiLaserPenSizeScale");
                    this.SaveSetting();
                }
            }
        }

        /// <summary>
        /// The slider value is turned into a color through the FiLaserColor property rather than
        /// its field, so that setter's notifications, including the brush, also fire before this
        /// value is saved.
        /// </summary>
        public double FiLaserPenColorValue
        {
            get
            {
                return _FiLaserPenColorValue;
            }
            set
            {
                if (_FiLaserPenColorValue != value)
                {
                    _FiLaserPenColorValue = value;
                    FiLaserColor = GetSoliderValueColor(value);
                    OnPropertyChanged("FiLaserPenColorValue");
                    this.SaveSetting();
                }
            }
        }

        /// <summary>
        /// Does not save by itself; the color reaches the file only when a later SaveSetting runs,
        /// such as the one in FiLaserPenColorValue.
        /// </summary>
        public Color FiLaserColor
        {
            get
            {
                return _FiLaserColor;
            }
            set
            {
                if (_FiLaserColor != value)
                {
                    _FiLaserColor = value;
                    OnPropertyChanged("FiLaserColor");
                    OnPropertyChanged("FiLaserColorBrush");
                }
            }
        }

        /// <summary>
        /// A new brush is built on every read, so bindings see the current color once
        /// FiLaserColorBrush is announced.
        /// </summary>
        public SolidColorBrush FiLaserColorBrush
        {
            get
            {
                return new SolidColorBrush(FiLaserColor);
            }
        }

        /// <summary>
        /// Width and height are derived from this scale, so both are re-announced with it.
        /// </summary>
        public double FiMagnifierSizeScale
        {
            get
            {
                return _FiMagnifierSizeScale;
            }
            set
            {
                if (_FiMagnifierSizeScale != value)
                {
                    _FiMagnifierSizeScale = value;
                    OnPropertyChanged("FiMagnifierSizeScale");
                    OnPropertyChanged("FiMagnifierWidth");
                    OnPropertyChanged("FiMagnifierHeight");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// Scale divided by 10; the fallback scale of 200 gives 20.
        /// </summary>
        public double FiMagnifierWidth
        {
            get
            {
                return FiMagnifierSizeScale/10;
            }
        }
        public double FiMagnifierHeight
        {
            get
            {
                return FiMagnifierSizeScale / 10;
            }
        }

        /// <summary>
        /// Mirrors FiLaserPenColorValue: maps the slider value to a color through the property,
        /// then saves.
        /// </summary>
        public double FiMagnifierColorValue
        {
            get
            {
                return _FiMagnifierColorValue;
            }
            set
            {
                if (_FiMagnifierColorValue != value)
                {
                    _FiMagnifierColorValue = value;
                    FiMagnifierColor = GetSoliderValueColor(value);
                    OnPropertyChanged("FiMagnifierColorValue");
                    this.SaveSetting();
                }
            }
        }

        /// <summary>
        /// Does not save by itself; persisted with the next SaveSetting.
        /// </summary>
        public Color FiMagnifierColor
        {
            get
            {
                return _FiMagnifierColor;
            }
            set
            {
                if (_FiMagnifierColor != value)
                {
                    _FiMagnifierColor = value;
                    OnPropertyChanged("FiMagnifierColor");
                    OnPropertyChanged("FiMagnifierColorBrush");
                }
            }
        }

        public SolidColorBrush FiMagnifierColorBrush
        {
            get
            {
                return new SolidColorBrush(_FiMagnifierColor);
            }
        }

        /// <summary>
        /// All four derived size and offset properties depend on this value, so each is
        /// re-announced.
        /// </summary>
        public double FiSportLightSize
        {
            get
            {
                return _FiSportLightSize;
            }
            set
            {
                if (_FiSportLightSize != value)
                {
                    _FiSportLightSize = value;
                    OnPropertyChanged("FiSportLightSize");
                    OnPropertyChanged("FiSportLightWidth");
                    OnPropertyChanged("FiSportLightHeight");
                    OnPropertyChanged("FiSportLightTransformX");
                    OnPropertyChanged("FiSportLightTransformY");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// Grows from 206 at size 0 to 412 at size 250. At size 100, 206 × 0.6 = 123.6 rounds to
        /// 124, so the result is 412 − 124 = 288.
        /// </summary>
        public double FiSportLightWidth
        {
            get
            {
                int width = (int)Math.Round(206 * (1 -(_FiSportLightSize / 250)));
                return 412 - width;
            }
        }
        /// <summary>
        /// Same scheme on an 80/160 base. At size 100, 80 × 0.6 = 48, so the result is 160 − 48 =
        /// 112.
        /// </summary>
        public double FiSportLightHeight
        {
            get
            {
                int height = (int)Math.Round(80 * (1 - (_FiSportLightSize / 250)));
                return 160 - height;
            }
        }

        /// <summary>
        /// Shifts left by half the added width so the spotlight grows around its centre. At size
        /// 100, −(206 − 124) / 2 = −41; the division is on ints, so an odd difference is truncated.
        /// </summary>
        public double FiSportLightTransformX
        {
            get
            {
                int width = (int)Math.Round(206 * (1 -(_FiSportLightSize / 250)));
                return -( 206-width )/ 2;
            }
        }

        /// <summary>
        /// Half the added height, negated. At size 100, −(80 − 48) / 2 = −16, again with integer
        /// division.
        /// </summary>
        public double FiSportLightTransformY
        {
            get
            {
                int height = (int)Math.Round(80 * (1 - (_FiSportLightSize / 250)));
                return -(80 - height) / 2;
            }
        }

        /// <summary>
        /// Drives the alpha of SportLightSolidColorBrush, so that brush is re-announced.
        /// </summary>
        public double FiSportLightTran
        {
            get
            {
                return _FiSportLightTran;
            }
            set
            {
                if (_FiSportLightTran != value)
                {
                    _FiSportLightTran = value;
                    OnPropertyChanged("FiSportLightTran");
                    OnPropertyChanged("SportLightSolidColorBrush");
                    this.SaveSetting();
                }
            }
        }
        /// <summary>
        /// Black with alpha set to the rounded FiSportLightTran; the fallback of 100 gives alpha
        /// 100.
        /// </summary>
        public SolidColorBrush SportLightSolidColorBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromArgb((byte)Math.Round(_FiSportLightTran), 0, 0, 0));
            }
        }
        /// <summary>
        /// An empty string clears the link, and any other value is stored only if File.Exists finds
        /// it; values failing that test, including null, are ignored without notification or save.
        /// </summary>
        public string FsKeyCLink
        {
            get
            {
                return _FsKeyCLink;
            }
            set
            {
                if (_FsKeyCLink != value)
                {
                    if (value == "")
                    {
                        _FsKeyCLink = value;
                        OnPropertyChanged("FsKeyCLink");
                        this.SaveSetting();
                        return;

                    }
                    if (File.Exists(value))
                    {
                        _FsKeyCLink = value;

                        OnPropertyChanged("FsKeyCLink");
                        this.SaveSetting();
                    }
                }
            }
        }

        /// <summary>
        /// Turning the flag on or off also creates or removes the autostart marker file before
        /// saving.
        /// </summary>
        public bool FbAutoStar
        {
            get
            {
                return _FbAutoStar;
            }
            set
            {
                if (_FbAutoStar != value)
                {
                    _FbAutoStar = value;
                    OnPropertyChanged("FbAutoStar");
                    SetStartupAutoRun(_FbAutoStar);
                    this.SaveSetting();
                }
            }
        }

        /// <summary>
        /// Autostart is represented by whether AutoStart.txt exists. The path is joined by plain
        /// concatenation, so FsCommonPath must end with its separator. Creating is skipped if the
        /// file exists and deleting is skipped if it does not, so repeated calls are harmless.
        /// </summary>
        private void SetStartupAutoRun(bool enable)
        {

            string fsPath = Magnifier.App.PublicValue.FsCommonPath + "AutoStart.txt";

            if (enable)
            {
                if (File.Exists(fsPath) == false)
                {
                    // Only the file's existence matters, so the writer is disposed at once to
                    // release the handle.
                    File.CreateText(fsPath).Dispose();
                }

            }
            else
            {
                if (File.Exists(fsPath))
                {
                    File.Delete(fsPath);
                }

            }
        }

        public int _FiLanID;
        /// <summary>
        /// Saved on change like the other settings; loaded and defaulted in LoadSetting.
        /// </summary>
        public int FiLanID
        {
            get
            {
                return _FiLanID;
            }
            set
            {
                if (_FiLanID != value)
                {
                    _FiLanID = value;
                    OnPropertyChanged("FiLanID");
                    this.SaveSetting();
                }
            }   
        }

        /// <summary>
        /// Plain fields with no notification; their values reach the file only when some other
        /// change triggers SaveSetting.
        /// </summary>
        public bool FbShowPromptWindow;
        public bool FbShowCursor;


        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check covers the case where no view has subscribed yet.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Reads the file token by token. On each object start, JToken.Load consumes that whole
        /// object, so a top-level object is read once and any later top-level object would
        /// overwrite the fields again.
        /// </summary>
        public void LoadSetting()
        {
            try
            {
                using (StreamReader file = File.OpenText(FsSettingPath))
                {
                    using (JsonTextReader reader = new JsonTextReader(file))
                    {
                        while (reader.Read())
                        {
                            if (reader.TokenType == JsonToken.StartObject)
                            {
                                // A missing key or a value that cannot be cast throws here, and
                                // control goes to the catch below.
                                JObject o = (JObject)JToken.Load(reader);
                                _FiLaserColor = LoadWColorFromJson(o, "LaserColor");
                                _FiLaserPenSizeScale = (double)o["LaserPenSizeScale"];
                                _FiLaserPenColorValue = (double)o["LaserPenColorValue"];

                                _FiMagnifierColor = LoadWColorFromJson(o, "MagnifierColor");
                                _FiMagnifierSizeScale = (double)o["MagnifierSizeScale"];
                                _FiMagnifierColorValue = (double)o["MagnifierColorValue"];

                                _FiSportLightSize = (double)o["FiSportLightSize"];
                                _FiSportLightTran = (double)o["FiSportLightTran"];

                                _FsKey1LPOperate = (string)o["FsKey1LPOperate"];
                                _FsKey2DCOperate = (string)o["FsKey2DCOperate"];
                                _FsKey3LPOperate = (string)o["FsKey3LPOperate"];
                                _FsKey4LPOperate = (string)o["FsKey4LPOperate"];

                                _FsKeyCClickOperate = (string)o["FsKeyCClickOperate"];
                                _FsKeyCLPOperate = (string)o["FsKeyCLPOperate"];

                                // Only the flag is restored; SetStartupAutoRun is not called, so
                                // the marker file is left as it is.
                                _FbAutoStar = (bool)o["AutoStar"];
                                _FiLanID = (int)o["LanID"];

                                FbShowPromptWindow = (bool)o["FbShowPromptWindow"];

                                FbShowCursor = (bool)o["FbShowCursor"];

                                _FsKeyCLink = (string)o["FsKeyCLink"];

                                // With the click operation set to "CutScreen", the stored link is
                                // discarded.
                                if (_FsKeyCClickOperate == "CutScreen")
                                {
                                    _FsKeyCLink = "";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
          
           // Any failure, including a missing file, resets the listed fields to fixed values.
           // FbShowPromptWindow, FbShowCursor and _FsKeyCLink are not reset, so they keep whatever
           // they held, including values read before the failure.
           _FiLaserColor = System.Windows.Media.Colors.Red;
           _FiLaserPenSizeScale = 50;
           _FiLaserPenColorValue = 10;

           _FiMagnifierColor = Colors.Black;
           _FiMagnifierSizeScale = 200;
           _FiMagnifierColorValue = 10;

           _FiSportLightSize = 100;
           _FiSportLightTran = 100;

           _FsKey1LPOperate = "Eraser";
           _FsKey2DCOperate = "ModeChange";
           _FsKey3LPOperate = "ReturnDesk";
           _FsKey4LPOperate = "PPTShow";

           _FsKeyCLPOperate = "PenDraw";
           _FsKeyCClickOperate = "CutScreen";

           _FbAutoStar = true;
           _FiLanID = 1033;

               }
        }

        /// <summary>
        /// Builds the full object from current field values and overwrites the file, so every save
        /// writes every setting, not only the one that changed. Key names must stay identical to
        /// those read in LoadSetting.
        /// </summary>
        public void SaveSetting()
        {
            JObject c = new JObject();

            SaveWColorToJson(c, FiLaserColor, "LaserColor");
            c["LaserPenSizeScale"] = _FiLaserPenSizeScale;
            c["LaserPenColorValue"] = _FiLaserPenColorValue;

            SaveWColorToJson(c, _FiMagnifierColor, "MagnifierColor");
            c["MagnifierSizeScale"] = _FiMagnifierSizeScale;
            c["MagnifierColorValue"] = _FiMagnifierColorValue;

            c["FiSportLightSize"] = _FiSportLightSize;
            c["FiSportLightTran"] = _FiSportLightTran;

            c["FsKey1LPOperate"] = _FsKey1LPOperate;
            c["FsKey2DCOperate"] = _FsKey2DCOperate;
            c["FsKey3LPOperate"] = _FsKey3LPOperate;
            c["FsKey4LPOperate"] = _FsKey4LPOperate;
            c["FsKeyCLPOperate"] = _FsKeyCLPOperate;
            c["FsKeyCClickOperate"] = _FsKeyCClickOperate;
            c["AutoStar"] = _FbAutoStar;
            c["LanID"] = _FiLanID;

            c["FbShowPromptWindow"] = FbShowPromptWindow;

            c["FbShowCursor"] = FbShowCursor;

            c["FsKeyCLink"] = FsKeyCLink;

            // File.CreateText truncates any existing file; the writer is closed before the
            // underlying stream.
            StreamWriter file = File.CreateText(FsSettingPath);
            JsonTextWriter writer = new JsonTextWriter(file);
            c.WriteTo(writer);
            writer.Close();
            file.Close();
        }

        /// <summary>
        /// Expects a nested object with cR, cG, cB and cA under the given key. If that object is
        /// missing, the indexer on null throws, which LoadSetting catches.
        /// </summary>
        public static Color LoadWColorFromJson(JObject colorJObjectr, string sName)
        {
            JObject oColor = (JObject)colorJObjectr[sName];
            byte cR = (byte)oColor["cR"];
            byte cG = (byte)oColor["cG"];
            byte cB = (byte)oColor["cB"];
            return Color.FromArgb((byte)oColor["cA"], cR, cG, cB);
        }

        /// <summary>
        /// Writes the nested object in the layout LoadWColorFromJson reads, replacing any earlier
        /// value under the key.
        /// </summary>
        public static void SaveWColorToJson(JObject colorJObject, Color color, string sName)
        {
            colorJObject[sName] = new JObject();
            JObject o = (JObject)colorJObject[sName];
            o["cR"] = color.R;
            o["cG"] = color.G;
            o["cB"] = color.B;
            o["cA"] = color.A;
        }

        /// <summary>
        /// Maps a 0–1275 slider to a hue ramp in five 255-wide bands: red→yellow, yellow→green,
        /// green→cyan, cyan→blue, then blue→magenta. Exactly 1275 gives white; 0 or less, or above
        /// 1275, gives black. Fractions are truncated by the byte casts.
        /// </summary>
        Color GetSoliderValueColor(double value)
        {
            Color color;
            if (value <= (255) & value > (0))
            {
                // Green rises with the value; the fallback of 10 gives (R 255, G 10, B 0).
                color = Color.FromArgb(255, 255, (byte)value, 0);
            }
            else if (value <= (255 * 2) & value > (255))
            {
                // Red falls as the value passes 255; 300 gives R = 255 − 45 = 210.
                color = Color.FromArgb(255, (byte)(255 - (value - 255)), 255, 0);
            }
            else if (value <= (255 * 3) & value > (255 * 2))
            {
                color = Color.FromArgb(255, 0, 255, (byte)(value - 255 * 2));
            }
            else if (value <= (255 * 4) & value > (255 * 3))
            {
                // Green falls to 0 at the band's top, so 1020 gives pure blue.
                color = Color.FromArgb(255, 0, (byte)(255 - (value - 255 * 3)), 255);
            }
            else if (value < (255 * 5) & value > (255 * 4))
            {
                // Red rises again from the blue end; 1100 gives R = 80, B = 255.
                color = Color.FromArgb(255, (byte)(value - 1020), 0, 255);
            }
            else if (value == (255 * 5))
            {
                color = Color.FromArgb(255, 255, 255, 255);
            }
            else
            {
                color = Color.FromArgb(255, 0, 0, 0);
            }
            return color;
        }
    }
}
