/*
 * Drives an always-on-top settings window that hides itself once loaded. It edits the shared
 * Magnifier.SettingData values and saves them through RSToolXmlClass.RSXmlWrite after user
 * changes. The constructor only sets up the styles of buttons, combo boxes and the check box, plus
 * the swatch and pen width tags. LoadSetting must then copy the stored values into the controls,
 * holding FbLoadingSetting true while it assigns combo selections so those change handlers skip
 * writing. Side buttons open one panel at a time through ShowCurGrid, pen width buttons and color
 * swatches keep their own selection marks, slider handlers redraw small previews, and mouse
 * handlers let the window be dragged.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarraRel.NewSetting
{
    /// <summary>
    /// SystemSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSetting : Window
    {
        #region 变量
        /// <summary>
        /// Panel opened by ShowCurGrid, paired with the side button highlighted for it in
        /// FoCurChooseBtn. The two are set and cleared together, so both are null when no panel is
        /// open.
        /// </summary>
        private Grid FoCurShowGrid;
        private Button FoCurChooseBtn;
        /// <summary>
        /// Pen width button whose image currently shows the selected state; null until LoadSetting
        /// or a click picks one.
        /// </summary>
        private Button FoSelPenWidthBtn;

        /// <summary>
        /// True from a mouse press on the window until a release, or a move with no button held;
        /// while true, Window_MouseMove drags the window.
        /// </summary>
        public bool FbDown;
        /// <summary>
        /// Pointer position relative to the window at the press, used as the grab point for each
        /// drag step.
        /// </summary>
        public Point MoveBeforePos;

        /// <summary>
        /// Which of the three pen color slots (ColorSetting1 to 3) a swatch click recolors.
        /// SetColorSel reads its Fill, so it must never be null.
        /// </summary>
        private Ellipse FoCurSettingEllipse;

        /// <summary>
        /// Starts true so that any change handler raised before LoadSetting runs returns without
        /// touching settings. LoadSetting sets it again while it assigns the stored selections.
        /// </summary>
        private bool FbLoadingSetting = true;

        #endregion
        public SystemSetting()
        {
            InitializeComponent();
            this.Topmost = true;
            // All panels start hidden; ShowCurGrid and LoadSetting reveal them later.
            this.gridKey4.Visibility = Visibility.Hidden;
            this.gridKey1.Visibility = Visibility.Hidden;
            this.gridKey2.Visibility = Visibility.Hidden;
            this.gridKey3.Visibility = Visibility.Hidden;
            this.gridOtherSetting.Visibility = Visibility.Hidden;
            this.gridLaserSetting.Visibility = Visibility.Hidden;
            this.gridMagnifierSetting.Visibility = Visibility.Hidden;
            this.gridSpotlightSetting.Visibility = Visibility.Hidden;

            // Each button gets its own BigButtonStyleInfo because the selection code changes
            // CurNormaImg per button, and a shared instance would mark every button that used it.
            // CurNormaImg starts as the plain image.
            Magnifier.App.BigButtonStyleInfo lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettinBtnLeft");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettinBtnLeftSel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnKey4.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettinBtnLeft");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettinBtnLeftSel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnKey2.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettinBtnRight");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettinBtnRightSel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnKey1.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettinBtnRight");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettinBtnRightSel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnKey3.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            // The minimize, close and other-settings buttons use one image for both normal and
            // over, so they show no selected look even when ShowCurGrid swaps in OverImg.
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettingMin");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettingMin");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnMin.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettingClose");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettingClose");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnClose.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SystemSettingOtherSet");
            lNewStye.OverImg = (ImageSource)this.FindResource("SystemSettingOtherSet");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnOtherSettin.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            // Pen width buttons 1 to 4 each pair a normal image with a selected one;
            // SetPenWidthBtn and LoadSetting swap CurNormaImg between them.
            lNewStye.NormalImg = (ImageSource)this.FindResource("SettingPenWidth1");
            lNewStye.OverImg = (ImageSource)this.FindResource("SettingPenWidth1Sel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnPenWidth1.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SettingPenWidth2");
            lNewStye.OverImg = (ImageSource)this.FindResource("SettingPenWidth2Sel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnPenWidth2.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SettingPenWidth3");
            lNewStye.OverImg = (ImageSource)this.FindResource("SettingPenWidth3Sel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnPenWidth3.DataContext = lNewStye;

            lNewStye = new Magnifier.App.BigButtonStyleInfo();
            lNewStye.NormalImg = (ImageSource)this.FindResource("SettingPenWidth4");
            lNewStye.OverImg = (ImageSource)this.FindResource("SettingPenWidth4Sel");
            lNewStye.CurNormaImg = lNewStye.NormalImg;
            this.btnPenWidth4.DataContext = lNewStye;

            
            this.Key2FrameBackGroup.Source = (ImageSource)this.FindResource("Key2Frame");
            this.Key4FrameBackGroup.Source = (ImageSource)this.FindResource("Key4Frame");
            this.Key1FrameBackGroup.Source = (ImageSource)this.FindResource("Key1Frame");
            this.Key3FrameBackGroup.Source = (ImageSource)this.FindResource("Key3Frame");
            this.OtherSettingFrameBackGroup.Source = (ImageSource)this.FindResource("OtherSettingFrame");
            this.ColorSettingBack.Source = (ImageSource)this.FindResource("SettingColorBack1");

            // Each combo box gets a separate ComboBoxStyleInfo. Both of its button infos take that
            // combo's own Height and Width and start closed.
            Magnifier.App.ComboBoxStyleInfo lComboBoxStyle = new Magnifier.App.ComboBoxStyleInfo();
            lComboBoxStyle.DownDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_downDrawingImage");
            lComboBoxStyle.DownDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_upDrawingImage");
            lComboBoxStyle.UpDataContent.iHeight = cbbKey2LonePress.Height;
            lComboBoxStyle.UpDataContent.iWidth = cbbKey2LonePress.Width;
            lComboBoxStyle.UpDataContent.ComboxIsOpen = false;
            lComboBoxStyle.DownDataContent.iHeight = cbbKey2LonePress.Height;
            lComboBoxStyle.DownDataContent.iWidth = cbbKey2LonePress.Width;
            lComboBoxStyle.DownDataContent.ComboxIsOpen = false;
            this.cbbKey2LonePress.DataContext = lComboBoxStyle;

            lComboBoxStyle = new Magnifier.App.ComboBoxStyleInfo();
            lComboBoxStyle.DownDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_downDrawingImage");
            lComboBoxStyle.DownDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_upDrawingImage");
            lComboBoxStyle.UpDataContent.iHeight = cbbKey4Click.Height;
            lComboBoxStyle.UpDataContent.iWidth = cbbKey4Click.Width;
            lComboBoxStyle.UpDataContent.ComboxIsOpen = false;
            lComboBoxStyle.DownDataContent.iHeight = cbbKey4Click.Height;
            lComboBoxStyle.DownDataContent.iWidth = cbbKey4Click.Width;
            lComboBoxStyle.DownDataContent.ComboxIsOpen = false;
            this.cbbKey4Click.DataContext = lComboBoxStyle;

            lComboBoxStyle = new Magnifier.App.ComboBoxStyleInfo();
            lComboBoxStyle.DownDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_downDrawingImage");
            lComboBoxStyle.DownDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_upDrawingImage");
            lComboBoxStyle.UpDataContent.iHeight = cbbKey4LonePress.Height;
            lComboBoxStyle.UpDataContent.iWidth = cbbKey4LonePress.Width;
            lComboBoxStyle.UpDataContent.ComboxIsOpen = false;
            lComboBoxStyle.DownDataContent.iHeight = cbbKey4LonePress.Height;
            lComboBoxStyle.DownDataContent.iWidth = cbbKey4LonePress.Width;
            lComboBoxStyle.DownDataContent.ComboxIsOpen = false;
            this.cbbKey4LonePress.DataContext = lComboBoxStyle;

            lComboBoxStyle = new Magnifier.App.ComboBoxStyleInfo();
            lComboBoxStyle.DownDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_downDrawingImage");
            lComboBoxStyle.DownDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_upDrawingImage");
            lComboBoxStyle.UpDataContent.iHeight = cbbKey3LonePress.Height;
            lComboBoxStyle.UpDataContent.iWidth = cbbKey3LonePress.Width;
            lComboBoxStyle.UpDataContent.ComboxIsOpen = false;
            lComboBoxStyle.DownDataContent.iHeight = cbbKey3LonePress.Height;
            lComboBoxStyle.DownDataContent.iWidth = cbbKey3LonePress.Width;
            lComboBoxStyle.DownDataContent.ComboxIsOpen = false;
            this.cbbKey3LonePress.DataContext = lComboBoxStyle;

            lComboBoxStyle = new Magnifier.App.ComboBoxStyleInfo();
            lComboBoxStyle.DownDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent = new Magnifier.App.ComboxButtonInfo();
            lComboBoxStyle.UpDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_downDrawingImage");
            lComboBoxStyle.DownDataContent.CurNormaImg = (ImageSource)this.FindResource("icon_upDrawingImage");
            lComboBoxStyle.UpDataContent.iHeight = cbbLanguageSel.Height;
            lComboBoxStyle.UpDataContent.iWidth = cbbLanguageSel.Width;
            lComboBoxStyle.UpDataContent.ComboxIsOpen = false;
            lComboBoxStyle.DownDataContent.iHeight = cbbLanguageSel.Height;
            lComboBoxStyle.DownDataContent.iWidth = cbbLanguageSel.Width;
            lComboBoxStyle.DownDataContent.ComboxIsOpen = false;
            this.cbbLanguageSel.DataContext = lComboBoxStyle;

            Magnifier.App.ChieckStyleInfo lCheckStyle = new Magnifier.App.ChieckStyleInfo();
            lCheckStyle.CheckImage = (ImageSource)this.FindResource("CheckBoxChecked");
            lCheckStyle.UnCheckImage = (ImageSource)this.FindResource("CheckBoxUnChecked");
            this.chkAutoStart.DataContext = lCheckStyle;

            // No panel is open and no pen width is marked until a click or LoadSetting says
            // otherwise.
            this.FoCurShowGrid = null;
            this.FoCurChooseBtn = null;
            this.FoSelPenWidthBtn = null;

            // Slot 1 is the default color target. It must be set before the SetColorSel call
            // below, which reads its Fill.
            this.FoCurSettingEllipse = this.ColorSetting1;

            // Swatch tags are indices into Win32Api.SwitchPenColors. They are stored as boxed ints
            // and unboxed with (int) in ColorSel1_MouseUp.
            this.ColorSel1.Tag = 0;
            this.ColorSel2.Tag = 1;
            this.ColorSel3.Tag = 2;
            this.ColorSel4.Tag = 3;
            this.ColorSel5.Tag = 4;
            this.ColorSel6.Tag = 5;
            this.ColorSel7.Tag = 6;
            this.ColorSel8.Tag = 7;

            // Pen width tags 0 to 3 become SettingData.indexPenThickness, the same values
            // LoadSetting checks.
            this.btnPenWidth1.Tag = 0;
            this.btnPenWidth2.Tag = 1;
            this.btnPenWidth3.Tag = 2;
            this.btnPenWidth4.Tag = 3;

            // Places the swatch ring on the swatch matching slot 1's color as set in XAML;
            // LoadSetting calls it again after loading the stored colors.
            this.SetColorSel();
        }

        /// <summary>
        /// Copies the text of each key combo's selected item into its label. Every combo here needs
        /// a selected ComboBoxItem: with no selection the cast yields null and reading Content
        /// throws. Called after loading and after each key or language change, so the labels follow
        /// the combos.
        /// </summary>
        private void LoadSettingCaption()
        {
            ComboBoxItem lKey2CurSel = (ComboBoxItem)this.cbbKey2LonePress.SelectedItem;
            this.lblKey2Press.Content = lKey2CurSel.Content;

            ComboBoxItem lKey3CurSel = (ComboBoxItem)this.cbbKey3LonePress.SelectedItem;
            this.lblKey3Press.Content = lKey3CurSel.Content;

            ComboBoxItem lKey4CurSelClick = (ComboBoxItem)this.cbbKey4Click.SelectedItem;
            this.lblKey4Click.Content = lKey4CurSelClick.Content;
            ComboBoxItem lKey4CurSelLongPress = (ComboBoxItem)this.cbbKey4LonePress.SelectedItem;
            this.lblKey4Press.Content = lKey4CurSelLongPress.Content;
        }
        public void LoadSetting()
        {
            this.FbLoadingSetting = true;
            // The file version of the executing assembly, found through its location on disk, is
            // shown as text.
            string fileVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            this.lblVersion.Content = fileVersion;
            // Stored enum values become combo indices, so the items in each combo must be in the
            // order of the enum's numeric values; the handlers cast back the same way.
            this.cbbKey2LonePress.SelectedIndex = (int)Magnifier.SettingData.Key2P;

            this.cbbKey4LonePress.SelectedIndex = (int)Magnifier.SettingData.Key4P;
            this.cbbKey4Click.SelectedIndex = (int)Magnifier.SettingData.Key4C;

            this.cbbKey3LonePress.SelectedIndex = (int)Magnifier.SettingData.Key3P;

            // Shows the settings panel for the tool on key 4's long press: index 0 laser, 1
            // spotlight, 2 magnifier. This is the same mapping cbbKey4LonePress_SelectionChanged
            // uses for UsingTool. Any other index shows no tool panel.
            if(this.cbbKey4LonePress.SelectedIndex == 0)
            {
                this.gridLaserSetting.Visibility = Visibility.Visible;
            }
            else if (this.cbbKey4LonePress.SelectedIndex == 1)
            {
                this.gridSpotlightSetting.Visibility = Visibility.Visible;
            }
            else if (this.cbbKey4LonePress.SelectedIndex == 2)
            {
                this.gridMagnifierSetting.Visibility = Visibility.Visible;
            }

            this.cbbLanguageSel.SelectedIndex = Magnifier.SettingData.iSelectLanguageIndex;
            // Zero means unchecked; any other value checks the box.
            if (Magnifier.SettingData.iAutoStart == 0)
                this.chkAutoStart.IsChecked = false;
            else
                this.chkAutoStart.IsChecked = true;

            this.FbLoadingSetting = false;

            this.MagnifierColor.Value = Magnifier.SettingData.MagnifierColorValue;
            this.MagnifierSize.Value = Magnifier.SettingData.MagnifierSizeScale;
            this.LaserColor.Value = Magnifier.SettingData.LaserPenColorValue;
            this.LaserSize.Value = Magnifier.SettingData.LaserPenSizeScale;
            this.SpotlightSize.Value = Magnifier.SettingData.SportLightSizeScale;
            this.SpotlightBritness.Value = Magnifier.SettingData.SportLightBkTran;

            // The laser preview is a circle as wide as the size slider value. 189 / 2 is integer
            // division giving 94, so for size 20 the margin is (84, 64) and the circle's center
            // sits at (94, 74). The top margin uses Width, which equals Height here.
            this.LaserDes.Fill = new SolidColorBrush(Magnifier.SettingData.LaserPenColor);
            this.LaserDes.Width = this.LaserSize.Value;
            this.LaserDes.Height = this.LaserSize.Value;
            this.LaserDes.Margin = new Thickness((189 / 2 - this.LaserDes.Width / 2.0), (148.0 / 2.0- this.LaserDes.Width / 2.0), 0, 0);

            // The magnifier preview is one tenth of the slider value. For example 300 gives a
            // circle 30 wide with margin (79, 59), centered the same way as the laser preview.
            this.MagnifierDes.Stroke = new SolidColorBrush(Magnifier.SettingData.MagnifierColor);
            this.MagnifierDes.Width = this.MagnifierSize.Value / 10.0;
            this.MagnifierDes.Height = this.MagnifierSize.Value / 10.0;
            this.MagnifierDes.Margin = new Thickness((189 / 2 - this.MagnifierDes.Width / 2.0), (148.0 / 2.0 - this.MagnifierDes.Width / 2.0), 0, 0);

            // The spotlight preview border grows from 175x99 at size 0 to 350x198 at size 250. At
            // 125, 87.5 and 49.5 round to even, giving 88 and 50, so the border is 262x148. The
            // ellipse then shifts by (-43, -24), because (175 - 88) / 2 and (99 - 50) / 2 are
            // integer divisions.
            int lWidthPar = (int)(Math.Round(175.0 * (1 - (this.SpotlightSize.Value /250.0))));
            int lHeightPar = (int)(Math.Round(99.0 * (1 - (this.SpotlightSize.Value / 250.0))));
            this.SportLightBorder.Width = 350 - lWidthPar;
            this.SportLightBorder.Height = 198 - lHeightPar;
            this.SportLightEllipse.Transform = new TranslateTransform(-((175 - lWidthPar) / 2), -((99 - lHeightPar) / 2));

            // The brightness value becomes the alpha of a black background, so 128 gives
            // half-transparent black. The rounded value is cast straight to byte, so the slider
            // must stay within 0 to 255.
            this.SportLightBorder.Background = new SolidColorBrush(Color.FromArgb((byte)(Math.Round(this.SpotlightBritness.Value)),0,0,0));

            // Each slot's fill comes from SwitchPenColors at its stored index. SetColorSel then
            // moves the ring to the swatch matching whichever slot is the current target.
            this.ColorSetting1.Fill = new SolidColorBrush(WpfApp1.Win32Api.SwitchPenColors[Magnifier.SettingData.indexPenColor0]);
            this.ColorSetting2.Fill = new SolidColorBrush(WpfApp1.Win32Api.SwitchPenColors[Magnifier.SettingData.indexPenColor1]);
            this.ColorSetting3.Fill = new SolidColorBrush(WpfApp1.Win32Api.SwitchPenColors[Magnifier.SettingData.indexPenColor2]);
            this.SetColorSel();

            // Marks the stored pen width button with its selected image and records it in
            // FoSelPenWidthBtn; an index outside 0 to 3 marks none. Clearing and reassigning
            // DataContext makes the bindings read the changed CurNormaImg.
            if(Magnifier.SettingData.indexPenThickness == 0)
            {
                this.FoSelPenWidthBtn = this.btnPenWidth1;
                Magnifier.App.BigButtonStyleInfo lBigBtnStyle = (Magnifier.App.BigButtonStyleInfo)this.btnPenWidth1.DataContext;
                lBigBtnStyle.CurNormaImg = lBigBtnStyle.OverImg;
                this.btnPenWidth1.DataContext = null;
                this.btnPenWidth1.DataContext = lBigBtnStyle;
            }
            else if (Magnifier.SettingData.indexPenThickness == 1)
            {
                this.FoSelPenWidthBtn = this.btnPenWidth2;
                Magnifier.App.BigButtonStyleInfo lBigBtnStyle = (Magnifier.App.BigButtonStyleInfo)this.btnPenWidth2.DataContext;
                lBigBtnStyle.CurNormaImg = lBigBtnStyle.OverImg;
                this.btnPenWidth2.DataContext = null;
                this.btnPenWidth2.DataContext = lBigBtnStyle;
            }
            else if (Magnifier.SettingData.indexPenThickness == 2)
            {
                this.FoSelPenWidthBtn = this.btnPenWidth3;
                Magnifier.App.BigButtonStyleInfo lBigBtnStyle = (Magnifier.App.BigButtonStyleInfo)this.btnPenWidth3.DataContext;
                lBigBtnStyle.CurNormaImg = lBigBtnStyle.OverImg;
                this.btnPenWidth3.DataContext = null;
                this.btnPenWidth3.DataContext = lBigBtnStyle;
            }
            else if (Magnifier.SettingData.indexPenThickness == 3)
            {
                this.FoSelPenWidthBtn = this.btnPenWidth4;
                Magnifier.App.BigButtonStyleInfo lBigBtnStyle = (Magnifier.App.BigButtonStyleInfo)this.btnPenWidth4.DataContext;
                lBigBtnStyle.CurNormaImg = lBigBtnStyle.OverImg;
                this.btnPenWidth4.DataContext = null;
                this.btnPenWidth4.DataContext = lBigBtnStyle;
            }


            // Labels are refreshed last, after every combo holds its stored selection.
            this.LoadSettingCaption();
        }

        /// <summary>
        /// Hides the window as soon as it first loads; btnMin and btnClose hide it again later.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Opens grid g with btn highlighted, keeping one panel open at a time. Clicking the button
        /// of the open panel closes it: the grid is hidden, its button goes back to NormalImg, both
        /// fields are cleared and nothing else opens. Clicking another button first closes the open
        /// panel the same way, then opens g. FoCurChooseBtn is dereferenced whenever FoCurShowGrid
        /// is set, so the two must stay paired.
        /// </summary>
        private void ShowCurGrid(Grid g, Button btn)
        {
            if (this.FoCurShowGrid != null)
            {
                if(g == this.FoCurShowGrid)
                {
                    this.FoCurShowGrid.Visibility = Visibility.Hidden;
                    Magnifier.App.BigButtonStyleInfo lBigBtns = (Magnifier.App.BigButtonStyleInfo)this.FoCurChooseBtn.DataContext;
                    lBigBtns.CurNormaImg = lBigBtns.NormalImg;
                    // Setting DataContext to null and back to the same object makes the bindings
                    // evaluate again, so the restored image shows.
                    this.FoCurChooseBtn.DataContext = null;
                    this.FoCurChooseBtn.DataContext = lBigBtns;

                    this.FoCurShowGrid = null;
                    this.FoCurChooseBtn = null;
                    return;
                }
                else
                {
                    this.FoCurShowGrid.Visibility = Visibility.Hidden;
                    Magnifier.App.BigButtonStyleInfo lBigBtns = (Magnifier.App.BigButtonStyleInfo)this.FoCurChooseBtn.DataContext;
                    lBigBtns.CurNormaImg = lBigBtns.NormalImg;
                    this.FoCurChooseBtn.DataContext = null;
                    this.FoCurChooseBtn.DataContext = lBigBtns;
                }
                
            }
           
            g.Visibility = Visibility.Visible;
            this.FoCurShowGrid = g;
            Magnifier.App.BigButtonStyleInfo lBigBtn = (Magnifier.App.BigButtonStyleInfo)btn.DataContext;
            lBigBtn.CurNormaImg = lBigBtn.OverImg;
            // Same rebinding step, this time to show OverImg on the newly chosen button.
            btn.DataContext = null;
            btn.DataContext = lBigBtn;
            this.FoCurChooseBtn = btn;
        }

        /// <summary>
        /// After toggling panel 4, the three tool panels are reset and only the one for key 4's
        /// long-press tool is shown, using the same index mapping as LoadSetting.
        /// </summary>
        private void btnKey4_Click(object sender, RoutedEventArgs e)
        {
            this.ShowCurGrid(this.gridKey4, this.btnKey4);

            this.gridSpotlightSetting.Visibility = Visibility.Hidden;
            this.gridLaserSetting.Visibility = Visibility.Hidden;
            this.gridMagnifierSetting.Visibility = Visibility.Hidden;

            if (this.cbbKey4LonePress.SelectedIndex == 0)
            {
                this.gridLaserSetting.Visibility = Visibility.Visible;
            }
            else if (this.cbbKey4LonePress.SelectedIndex == 1)
            {
                this.gridSpotlightSetting.Visibility = Visibility.Visible;
            }
            else if (this.cbbKey4LonePress.SelectedIndex == 2)
            {
                this.gridMagnifierSetting.Visibility = Visibility.Visible;
            }
        }

        private void btnKey3_Click(object sender, RoutedEventArgs e)
        {
            this.ShowCurGrid(this.gridKey3, this.btnKey3);
        }

        private void btnKey1_Click(object sender, RoutedEventArgs e)
        {
            this.ShowCurGrid(this.gridKey1 , this.btnKey1);
        }

        private void btnKey2_Click(object sender, RoutedEventArgs e)
        {
            this.ShowCurGrid(this.gridKey2, this.btnKey2);
        }

        private void btnOtherSettin_Click(object sender, RoutedEventArgs e)
        {
            this.ShowCurGrid(this.gridOtherSetting, this.btnOtherSettin);
        }

        /// <summary>
        /// Stores the key 4 click function as the combo index cast to SwitchNewKeyFunction,
        /// refreshes the labels, then saves.
        /// </summary>
        private void cbbKey4Click_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FbLoadingSetting) return;
            Magnifier.SettingData.Key4C = (WpfApp1.Win32Api.SwitchNewKeyFunction)this.cbbKey4Click.SelectedIndex;
            this.LoadSettingCaption();
            Magnifier.RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// Stores the long-press tool, then shows its settings panel and sets SettingData.UsingTool
        /// to the matching tool: index 0 laser pen, 1 spotlight, 2 magnifier. Other indices hide
        /// all three panels and leave UsingTool unchanged. The labels are refreshed and settings
        /// saved only inside the null check.
        /// </summary>
        private void cbbKey4LonePress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FbLoadingSetting) return;
            Magnifier.SettingData.Key4P = (WpfApp1.Win32Api.SwitchTool)this.cbbKey4LonePress.SelectedIndex;
            if (this.gridSpotlightSetting != null)
            {
                this.gridSpotlightSetting.Visibility = Visibility.Hidden;
                this.gridLaserSetting.Visibility = Visibility.Hidden;
                this.gridMagnifierSetting.Visibility = Visibility.Hidden;

                if (this.cbbKey4LonePress.SelectedIndex == 0)
                {
                    this.gridLaserSetting.Visibility = Visibility.Visible;
                    Magnifier.SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.LightPen;
                }
                else if (this.cbbKey4LonePress.SelectedIndex == 1)
                {
                    this.gridSpotlightSetting.Visibility = Visibility.Visible;
                    Magnifier.SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.SportLight;
                }
                else if (this.cbbKey4LonePress.SelectedIndex == 2)
                {
                    this.gridMagnifierSetting.Visibility = Visibility.Visible;
                    Magnifier.SettingData.UsingTool = WpfApp1.Win32Api.SwitchTool.Magnifier;
                }

                LoadSettingCaption();
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Makes slot 1 the color target. It switches the background image and moves the slot ring
        /// ColorSettingSelOut 2 pixels up and left of the slot's margin. The swatch ring then moves
        /// to the swatch matching this slot's color.
        /// </summary>
        private void ColorSetting1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.ColorSettingBack.Source = (ImageSource)this.FindResource("SettingColorBack1");
            this.FoCurSettingEllipse = this.ColorSetting1;
            this.ColorSettingSelOut.Margin = new Thickness(this.ColorSetting1.Margin.Left - 2, this.ColorSetting1.Margin.Top - 2, 0, 0);

            this.SetColorSel();
        }

        /// <summary>
        /// Same as ColorSetting1_MouseUp, for slot 2.
        /// </summary>
        private void ColorSetting2_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.ColorSettingBack.Source = (ImageSource)this.FindResource("SettingColorBack2");
            this.FoCurSettingEllipse = this.ColorSetting2;
            this.ColorSettingSelOut.Margin = new Thickness(this.ColorSetting2.Margin.Left - 2, this.ColorSetting2.Margin.Top - 2, 0, 0);

            this.SetColorSel();
        }

        /// <summary>
        /// Same as ColorSetting1_MouseUp, for slot 3.
        /// </summary>
        private void ColorSetting3_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.ColorSettingBack.Source = (ImageSource)this.FindResource("SettingColorBack3");
            this.FoCurSettingEllipse = this.ColorSetting3;
            this.ColorSettingSelOut.Margin = new Thickness(this.ColorSetting3.Margin.Left - 2, this.ColorSetting3.Margin.Top - 2, 0, 0);

            this.SetColorSel();
        }

        /// <summary>
        /// Applies the clicked swatch, taken from sender, to the current target slot. The swatch
        /// ring is placed 2 pixels up and left of the swatch's margin, and the slot gets a new
        /// brush with the swatch's color. The swatch's Tag, an index into SwitchPenColors, is
        /// stored in the indexPenColor field for that slot before saving. The swatch Fill must be a
        /// SolidColorBrush and its Tag a boxed int, or the casts throw.
        /// </summary>
        private void ColorSel1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Ellipse lColorEllipse = (Ellipse)sender;
            
            this.ColorSelOut.Margin = new Thickness(lColorEllipse.Margin.Left - 2, lColorEllipse.Margin.Top - 2, 0, 0);

            SolidColorBrush lColor = (SolidColorBrush)lColorEllipse.Fill;

            this.FoCurSettingEllipse.Fill = new SolidColorBrush(lColor.Color);

            if (this.FoCurSettingEllipse == this.ColorSetting1)
            {
                Magnifier.SettingData.indexPenColor0 = (int)lColorEllipse.Tag;
            }
            else if (this.FoCurSettingEllipse == this.ColorSetting2)
            {
                Magnifier.SettingData.indexPenColor1 = (int)lColorEllipse.Tag;
            }
            else if (this.FoCurSettingEllipse == this.ColorSetting3)
            {
                Magnifier.SettingData.indexPenColor2 = (int)lColorEllipse.Tag;
            }

            Magnifier.RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// Finds which swatch has the target slot's color by comparing against eight fixed opaque
        /// colors, checked in order from ColorSel1 to ColorSel8, and moves ColorSelOut over that
        /// swatch. If no color matches, the ring stays where it was. The slot's Fill must be a
        /// SolidColorBrush.
        /// </summary>
        private void SetColorSel()
        {
            Ellipse lColorEllipse = null;
            SolidColorBrush lESolidBrush = (SolidColorBrush)this.FoCurSettingEllipse.Fill;
            if (lESolidBrush.Color.Equals(Color.FromArgb(255, 0, 0, 0)))
            {
                lColorEllipse = this.ColorSel1;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 255, 255, 255)))
            {
                lColorEllipse = this.ColorSel2;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 255, 0, 0)))
            {
                lColorEllipse = this.ColorSel3;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 0, 158, 248)))
            {
                lColorEllipse = this.ColorSel4;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 130, 255, 32)))
            {
                lColorEllipse = this.ColorSel5;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 255, 204, 13)))
            {
                lColorEllipse = this.ColorSel6;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 237, 24, 255)))
            {
                lColorEllipse = this.ColorSel7;
            }
            else if (lESolidBrush.Color.Equals(Color.FromArgb(255, 156, 31, 255)))
            {
                lColorEllipse = this.ColorSel8;
            }

            if (lColorEllipse != null)
            {
                this.ColorSelOut.Margin = new Thickness(lColorEllipse.Margin.Left - 2, lColorEllipse.Margin.Top - 2, 0, 0);
            }
        }

        /// <summary>
        /// Moves the selected look between pen width buttons. The old button goes back to
        /// NormalImg, btn takes OverImg, and FoSelPenWidthBtn then points at btn. Clicking the
        /// button that is already selected resets it and marks it again, so it stays selected.
        /// </summary>
        private void SetPenWidthBtn(Button btn)
        {
            if (this.FoSelPenWidthBtn != null)
            {
                Magnifier.App.BigButtonStyleInfo lTmpBigBtnStyle = (Magnifier.App.BigButtonStyleInfo)this.FoSelPenWidthBtn.DataContext;
                lTmpBigBtnStyle.CurNormaImg = lTmpBigBtnStyle.NormalImg;
                this.FoSelPenWidthBtn.DataContext = null;
                this.FoSelPenWidthBtn.DataContext = lTmpBigBtnStyle;
            }
            
            Magnifier.App.BigButtonStyleInfo lBigBtnStyle = (Magnifier.App.BigButtonStyleInfo)btn.DataContext;
            lBigBtnStyle.CurNormaImg = lBigBtnStyle.OverImg;
            btn.DataContext = null;
            btn.DataContext = lBigBtnStyle;
            this.FoSelPenWidthBtn = btn;
        }

        /// <summary>
        /// Works for any pen width button, taken from sender: its Tag (0 to 3) becomes
        /// indexPenThickness and the settings are saved.
        /// </summary>
        private void btnPenWidth1_Click(object sender, RoutedEventArgs e)
        {
            Button lBtn = (Button)sender;
            this.SetPenWidthBtn(lBtn);

            Magnifier.SettingData.indexPenThickness = (int)lBtn.Tag;
            Magnifier.RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// Maps a slider value from 0 to 1275 onto a color ramp in five bands 255 wide: red to
        /// yellow, yellow to green, green to cyan, cyan to blue, blue to magenta. For example 100
        /// gives (255, 100, 0), 300 gives (210, 255, 0), 600 gives (0, 255, 90), 900 gives (0, 120,
        /// 255) and 1100 gives (80, 0, 255). Exactly 1275 gives white; 0, negatives and anything
        /// above 1275 give black. The byte casts truncate fractions.
        /// </summary>
        public static Color GetSoliderValueColor(double value)
        {
            Color lRetColor;
            if (value <= 255 && value > 0)
            {
                lRetColor = Color.FromArgb(255, 255, (byte)value, 0);
            }
            else if (value <= 255 * 2 && value > 255)
            {
                lRetColor = Color.FromArgb(255, (byte)(255 - (value - 255)), 255, 0);
            }
            else if (value <= 255 * 3 && value > 255 * 2)
            {
                lRetColor = Color.FromArgb(255, 0, 255, (byte)(value - 255 * 2));
            }
            else if (value <= 255 * 4 && value > 255 * 3)
            {
                lRetColor = Color.FromArgb(255, 0, (byte)(255 - (value - 255 * 3)), 255);
            }
            else if (value < 255 * 5 && value > 255 * 4)
            {
                lRetColor = Color.FromArgb(255, (byte)(value - 255 * 4), 0, 255);
            }
            else if (value == 255 * 5)
            {
                lRetColor = Color.FromArgb(255, 255, 255, 255);
            }
            else
            {
                lRetColor = Color.FromArgb(255, 0, 0, 0);
            }

            return lRetColor;
        }

        /// <summary>
        /// Recolors the magnifier preview outline from the slider value. It stores both the
        /// resulting color and the slider value truncated to int, then saves.
        /// </summary>
        private void MagnifierColor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FbLoadingSetting) return;
            if (this.MagnifierColor != null)
            {
                this.MagnifierDes.Stroke = new SolidColorBrush(GetSoliderValueColor(e.NewValue));

                Magnifier.SettingData.MagnifierColor = ((SolidColorBrush)this.MagnifierDes.Stroke).Color;
                Magnifier.SettingData.MagnifierColorValue = (int)e.NewValue;
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Resizes the magnifier preview to a tenth of the slider value, centered as in
        /// LoadSetting, and stores the rounded value.
        /// </summary>
        private void MagnifierSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FbLoadingSetting) return;
            if (this.MagnifierSize != null)
            {
                this.MagnifierDes.Width = e.NewValue / 10.0;
                this.MagnifierDes.Height = e.NewValue / 10.0;
                this.MagnifierDes.Margin = new Thickness((189 / 2 - this.MagnifierDes.Width / 2.0), (148.0 / 2.0 - this.MagnifierDes.Width / 2.0), 0, 0);

                Magnifier.SettingData.MagnifierSizeScale = (int)(Math.Round(e.NewValue));
                Magnifier.RSToolXmlClass.RSXmlWrite();
        }
        }

        /// <summary>
        /// Same steps as the magnifier color handler, applied to the laser preview fill and the
        /// laser color settings.
        /// </summary>
        private void LaserColor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FbLoadingSetting) return;
            if (this.LaserColor != null)
            {
                this.LaserDes.Fill = new SolidColorBrush(GetSoliderValueColor(e.NewValue));

                Magnifier.SettingData.LaserPenColor = ((SolidColorBrush)this.LaserDes.Fill).Color;
                Magnifier.SettingData.LaserPenColorValue = (int)e.NewValue;
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// The laser preview's width and height equal the slider value, centered as in LoadSetting;
        /// the rounded value is stored and saved.
        /// </summary>
        private void LaserSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FbLoadingSetting) return;
            if (this.LaserSize != null)
            {
                this.LaserDes.Width = e.NewValue;
                this.LaserDes.Height = e.NewValue;
                this.LaserDes.Margin = new Thickness((189 / 2 - this.LaserDes.Width / 2.0), (148.0 / 2.0 - this.LaserDes.Width / 2.0), 0, 0);

                Magnifier.SettingData.LaserPenSizeScale = (int)(Math.Round(e.NewValue));
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// The preview alpha uses the rounded slider value while the stored value is truncated, so
        /// 127.6 shows alpha 128 but stores 127.
        /// </summary>
        private void SpotlightBritness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FbLoadingSetting) return;
            if (this.SpotlightBritness != null)
            {
                this.SportLightBorder.Background = new SolidColorBrush(Color.FromArgb((byte)(Math.Round(e.NewValue)), 0, 0, 0));

                Magnifier.SettingData.SportLightBkTran = (int)(e.NewValue);
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Same sizing as LoadSetting. At 250 both parts are 0, the border is 350x198 and the
        /// ellipse shift is (-87, -49), since 175 / 2 and 99 / 2 are integer divisions.
        /// </summary>
        private void SpotlightSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (FbLoadingSetting) return;
            if (this.SpotlightSize != null)
            {
                int lWidthPar = (int)(Math.Round(175.0 * (1-(e.NewValue / 250.0))));
                int lHeightPar = (int)(Math.Round(99.0 * (1-(e.NewValue / 250.0))));
                this.SportLightBorder.Width = 350 - lWidthPar;
                this.SportLightBorder.Height = 198 - lHeightPar;
                this.SportLightEllipse.Transform = new TranslateTransform(-((175 - lWidthPar) / 2), -((99 - lHeightPar) / 2));

                Magnifier.SettingData.SportLightSizeScale = (int)(Math.Round(e.NewValue));
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Stores 0 for unchecked and saves; the checked handler stores 1, and LoadSetting reads
        /// any nonzero value as checked.
        /// </summary>
        private void chkAutoStart_Unchecked(object sender, RoutedEventArgs e)
        {
            if (FbLoadingSetting) return;
            if (this.chkAutoStart != null)
            {
                Magnifier.SettingData.iAutoStart = 0;
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        private void chkAutoStart_Checked(object sender, RoutedEventArgs e)
        {
            if (FbLoadingSetting) return;
            if (this.chkAutoStart != null)
            {
                Magnifier.SettingData.iAutoStart = 1;
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Stores the new language index and calls SettingData.SetLanguage before saving. It then
        /// copies the key combos' selected item texts to the labels again.
        /// </summary>
        private void cbbLanguageSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FbLoadingSetting) return;
            if(this.cbbLanguageSel != null)
            {
                Magnifier.SettingData.iSelectLanguageIndex = this.cbbLanguageSel.SelectedIndex;
                Magnifier.SettingData.SetLanguage();
                Magnifier.RSToolXmlClass.RSXmlWrite();
                LoadSettingCaption();
            }
        }

        /// <summary>
        /// Stores the key 2 long-press function as the combo index cast to SwitchNewKeyFunction,
        /// refreshes the labels, then saves.
        /// </summary>
        private void cbbKey2LonePress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FbLoadingSetting) return;
            if (this.cbbKey3LonePress != null)
            {
                Magnifier.SettingData.Key2P = (WpfApp1.Win32Api.SwitchNewKeyFunction)this.cbbKey2LonePress.SelectedIndex;
                this.LoadSettingCaption();
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Key 3 counterpart of the key 2 handler, with the same index-to-enum cast.
        /// </summary>
        private void cbbKey3LonePress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FbLoadingSetting) return;
            if (this.cbbKey3LonePress != null)
            {
                Magnifier.SettingData.Key3P = (WpfApp1.Win32Api.SwitchNewKeyFunction)this.cbbKey3LonePress.SelectedIndex;
                this.LoadSettingCaption();
                Magnifier.RSToolXmlClass.RSXmlWrite();
            }
        }

        /// <summary>
        /// Saves settings when a mouse button is released over the laser size slider, in addition
        /// to the save made by the value handler.
        /// </summary>
        private void LaserSize_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Magnifier.RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// Hides the window, takes both it and its Owner off the taskbar, clears
        /// bRunGarneBexNaviation and saves. Owner must be set, since its ShowInTaskbar is written.
        /// An open panel stays open for the next showing.
        /// </summary>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            this.ShowInTaskbar = false;
            this.Owner.ShowInTaskbar = false;
            Magnifier.SettingData.bRunGarneBexNaviation = false;
            Magnifier.RSToolXmlClass.RSXmlWrite();
        }

        /// <summary>
        /// Like btnMin_Click, but it first passes the open panel and its button back to
        /// ShowCurGrid. That call takes the toggle path, closing the panel and restoring the button
        /// image, so the window reopens with no panel shown.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if(this.FoCurShowGrid != null)
            {
                this.ShowCurGrid(this.FoCurShowGrid, this.FoCurChooseBtn);
            }
            this.Visibility = Visibility.Hidden;
            this.ShowInTaskbar = false;
            this.Owner.ShowInTaskbar = false;
            Magnifier.SettingData.bRunGarneBexNaviation = false;
            Magnifier.RSToolXmlClass.RSXmlWrite();
        }


        /// <summary>
        /// Starts a drag by recording where in the window the pointer was pressed; any mouse button
        /// starts it.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FbDown = true;
            MoveBeforePos.X = e.GetPosition(this).X;
            MoveBeforePos.Y = e.GetPosition(this).Y;
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // A release outside the window never reaches Window_MouseUp, so the drag also ends
            // once the pointer moves with no button held.
            if (e.LeftButton == MouseButtonState.Released && e.RightButton == MouseButtonState.Released && e.MiddleButton == MouseButtonState.Released)
            {
                FbDown = false;
            }
            // While dragging, shifts the window by the pointer's offset from the grab point.
            // Because the window moves with the pointer, the grab point ends up under it again, so
            // each move measures afresh. A grab at (10, 10) and a move to (13, 8) moves the window
            // 3 right and 2 up; the int casts truncate fractions.
            if (FbDown)
            {
                int X = (int)(e.GetPosition(this).X - MoveBeforePos.X);
                int Y = (int)(e.GetPosition(this).Y - MoveBeforePos.Y);
                this.Left += X;
                this.Top += Y;
            }
            // Every move is marked handled, whether or not a drag is in progress.
            e.Handled = true;
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag when the button is released inside the window.
            FbDown = false;
        }

        /// <summary>
        /// Opens a fixed web address by passing its absolute URI to Process.Start.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(new ProcessStartInfo(new Uri("http://www.vendor.example").AbsoluteUri));
        }
    }
}
