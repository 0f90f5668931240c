/*
 * Shows a topmost window over the primary monitor that the user can draw ink on, with pen and
 * eraser buttons and a close button that hands closing to the MainWindow. SourceInitialized
 * captures the native handle before Loaded uses it to pin, size and place the window, centre the
 * title and button rows, and apply the first pen settings. While the canvas is in Ink mode, each
 * SetDrawAttributes call takes the thickness from settings and the next colour from a three-entry
 * rotation, then returns to pen mode. SetBackColor switches between a nearly see-through
 * background and an opaque dark one and shows the matching label. MainWindowHandle must be called
 * before the close button is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp1;
using System.Windows.Interop;
using System.Windows.Ink;
using System.Reflection; 

namespace Magnifier
{
    /// <summary>
    /// RSAnnotation.xaml 的交互逻辑
    /// </summary>
    public partial class RSAnnotation : Window
    {
        /// <summary>
        /// Read once at construction. SM_CXSCREEN/SM_CYSCREEN give the primary monitor size.
        /// SM_CX/CYFULLSCREEN give a full-screen client area on the primary monitor. The window
        /// covers the primary monitor, whose top-left is always (0, 0).
        /// </summary>
        int srcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXSCREEN);
        int srch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYSCREEN);
        /// <summary>
        /// msrcw is in device pixels; Window_Loaded divides it by the DPI scale to centre the title
        /// in WPF units.
        /// </summary>
        int msrcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXFULLSCREEN);
        int msrch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYFULLSCREEN);

        /// <summary>
        /// Zero until SourceInitialized runs, so Win32 calls that use it belong in Loaded or later.
        /// </summary>
        IntPtr m_hWnd;

        /// <summary>
        /// Null until MainWindowHandle is called; btnCloseAnotation_Click calls through it.
        /// </summary>
        MainWindow m_main;
        /// <summary>
        /// Indices into Win32Api.SwitchPenColors, copied as int values when the window is built, so
        /// later changes to those settings are not seen here.
        /// </summary>
        readonly int[] m_iSelectColors = { SettingData.indexPenColor0, SettingData.indexPenColor1, SettingData.indexPenColor2 };
        /// <summary>
        /// Index in m_iSelectColors of the colour the next SetDrawAttributes call applies; it runs
        /// 0, 1, 2 and back to 0.
        /// </summary>
        int m_iSelect = 0;

        public RSAnnotation()
        {
            InitializeComponent();

            // The native handle only exists once the source is created, so it is captured in this
            // handler rather than in the constructor.
            this.SourceInitialized += RSAnnotation_SourceInitialized;

            // CurNormaImg starts as the normal image; SetbtnPenDown and SetbtnEraserDown set it to
            // OverImg on the active tool's button and back to NormalImg on the other.
            App.BigButtonStyleInfo nBtApenown = new App.BigButtonStyleInfo();
            nBtApenown.NormalImg = (ImageSource)this.FindResource("AnnotationPen");
            nBtApenown.OverImg = (ImageSource)this.FindResource("AnnotationPenSel");
            nBtApenown.CurNormaImg = nBtApenown.NormalImg;
            this.btnPen.DataContext = nBtApenown;

            App.BigButtonStyleInfo nBtPcknown = new App.BigButtonStyleInfo();
            nBtPcknown.NormalImg = (ImageSource)this.FindResource("AnnotationEraser");
            nBtPcknown.OverImg = (ImageSource)this.FindResource("AnnotationEraserSel");
            nBtPcknown.CurNormaImg = nBtPcknown.NormalImg;
            this.btnEraser.DataContext = nBtPcknown;

            App.BigButtonStyleInfo nBtClosdown = new App.BigButtonStyleInfo();
            nBtClosdown.NormalImg = (ImageSource)this.FindResource("AnnotationClose");
            // The close button uses one image for both states, so marking it changes nothing
            // visible.
            nBtClosdown.OverImg = (ImageSource)this.FindResource("AnnotationClose");
            nBtClosdown.CurNormaImg = nBtClosdown.NormalImg;
            this.btnCloseAnotation.DataContext = nBtClosdown;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object is not a MainWindow.
        /// </summary>
        public void MainWindowHandle(Object o)
        {
            m_main = (MainWindow)o;
        }

        private void RSAnnotation_SourceInitialized(object sender, EventArgs e)
        {
            m_hWnd = new WindowInteropHelper(this).Handle;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // DpiX is a non-public static property of SystemParameters and is read through
            // reflection.
            System.Reflection.PropertyInfo pDpiX = typeof(System.Windows.SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            int dpiX = (int)pDpiX.GetValue(null, null);

            float m_dpiScaleX = dpiX / 96.0f;

            // This only reasserts the topmost z-order.
            Win32Api.SetWindowPos(m_hWnd, Win32Api.HWND_TOPMOST, 0, 0, 0, 0, Win32Api.SWP_NOSIZE | Win32Api.SWP_NOMOVE);

            // The canvas and the window both take the primary screen size in device pixels, and
            // MoveWindow places the window at (0, 0).
            this.inkCanv.Width = srcw;
            this.inkCanv.Height = srch;
            Win32Api.MoveWindow(m_hWnd, 0, 0, srcw, srch, true);

            Thickness th = new Thickness();
            // Example: at 144 DPI the scale is 1.5; with msrcw 1920 and a title 400 wide, the left
            // margin is (1280 − 400) / 2 = 440.
            th.Left = (msrcw / m_dpiScaleX - this.grid_title.Width) / 2;
            th.Top = 0;
            th.Right = 0;
            th.Bottom = 0;
            this.grid_title.Margin = th;
            this.grid_title.Visibility = Visibility.Visible;


            // Centres the button row and puts its bottom 40 units above the bottom of the window,
            // using the window's Width and Height properties.
            this.gridAnnotationBtn.Margin = new Thickness((this.Width - this.gridAnnotationBtn.Width) / 2, this.Height - this.gridAnnotationBtn.Height - 40, 0, 0);


            // If the canvas is in Ink mode here, this applies the colour at index 0 and moves
            // m_iSelect to 1.
            SetDrawAttributes();
            SetbtnPenDown();
        }

        public void SetbtnPenDown()
        {
            App.BigButtonStyleInfo Info = (App.BigButtonStyleInfo)this.btnPen.DataContext;
            Info.CurNormaImg = Info.OverImg;
            // Clearing the DataContext and setting it again makes the bindings read the changed
            // CurNormaImg.
            this.btnPen.DataContext = null;
            this.btnPen.DataContext = Info;

            Info = (App.BigButtonStyleInfo)this.btnEraser.DataContext;
            Info.CurNormaImg = Info.NormalImg;
            this.btnEraser.DataContext = null;
            this.btnEraser.DataContext = Info;

            // The canvas keeps the DefaultDrawingAttributes last set by SetDrawAttributes.
            this.inkCanv.EditingMode = InkCanvasEditingMode.Ink;
        }

        public void SetbtnEraserDown()
        {
            App.BigButtonStyleInfo Info = (App.BigButtonStyleInfo)this.btnPen.DataContext;
            Info.CurNormaImg = Info.NormalImg;
            this.btnPen.DataContext = null;
            this.btnPen.DataContext = Info;

            Info = (App.BigButtonStyleInfo)this.btnEraser.DataContext;
            Info.CurNormaImg = Info.OverImg;
            this.btnEraser.DataContext = null;
            this.btnEraser.DataContext = Info;

            // A 60 by 60 ellipse in EraseByPoint mode removes only the parts of strokes it passes
            // over, splitting them where it cuts through.
            this.inkCanv.EraserShape = new EllipseStylusShape(60, 60);
            this.inkCanv.EditingMode = InkCanvasEditingMode.EraseByPoint;
        }

        public void Clear()
        {
            this.inkCanv.Strokes.Clear();
            App.DoEvents();
        }

        /// <summary>
        /// Records the mode last passed to SetBackColor.
        /// </summary>
        public bool FbIsOnAnnotation;

        public void SetBackColor(bool bAnnotation)
        {
            FbIsOnAnnotation = bAnnotation;
            if (bAnnotation)
            {
                // Alpha 1 of 255 leaves the desktop visible behind the ink.
                this.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));

                this.labshow.Visibility = Visibility.Visible;
                this.labshow2.Visibility = Visibility.Hidden;
            }
            else
            {
                this.Background = new SolidColorBrush(Color.FromArgb(255, 24, 24, 39));
                this.labshow.Visibility = Visibility.Hidden;
                this.labshow2.Visibility = Visibility.Visible;
            }
        }

        public void SetDrawAttributes()
        {
            // In eraser mode nothing is applied and m_iSelect stays, but SetbtnPenDown below still
            // switches back to Ink with the previous attributes.
            if (inkCanv.EditingMode == InkCanvasEditingMode.Ink)
            {
                DrawingAttributes currentAtt = new DrawingAttributes();
                currentAtt.FitToCurve = true;
                // With pressure ignored, every stroke has the same width.
                currentAtt.IgnorePressure = true;
                currentAtt.Width = Win32Api.SwitchPenThickness[SettingData.indexPenThickness];
                currentAtt.Height = Win32Api.SwitchPenThickness[SettingData.indexPenThickness];

                currentAtt.Color = Win32Api.SwitchPenColors[m_iSelectColors[m_iSelect]];

                currentAtt.IsHighlighter = false;
                inkCanv.DefaultDrawingAttributes = currentAtt;
                if (SettingData.ifShowPromptWindow == 1)
                {

                    // Each call creates and shows a new PromptWindow and stores it in the shared
                    // Win32Api.m_promptWindow in place of the previous one.
                    Win32Api.m_promptWindow = new PromptWindow();
                    Win32Api.m_promptWindow.setColor(Win32Api.SwitchPenColors[m_iSelectColors[m_iSelect]]);
                    Win32Api.m_promptWindow.Show();
                }

                // Pre-increments and then wraps: with three entries, 2 becomes 3, which is greater
                // than 2, so it resets to 0.
                m_iSelect = ++m_iSelect > m_iSelectColors.Length - 1 ? 0 : m_iSelect;
            }

            SetbtnPenDown();
        }

        /// <summary>
        /// Closes this window directly, while btnCloseAnotation_Click goes through m_main.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
        }

        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            SetbtnPenDown();
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            SetbtnEraserDown();
        }

        /// <summary>
        /// Closing is left to MainWindow.RSCloseToolAnnotaion, so MainWindowHandle must have been
        /// called first.
        /// </summary>
        public void btnCloseAnotation_Click(object sender, RoutedEventArgs e)
        {
            m_main.RSCloseToolAnnotaion();
        }
    }
}
