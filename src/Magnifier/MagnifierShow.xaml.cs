/*
 * Shows an enlarged view of part of a full-screen bitmap inside a draggable window. A caller hands
 * over the screenshot through SetBkBitmap. Each mouse move or resize then computes a screen point.
 * getMag copies a region sized window/mul from that point into btOrgin and stretches it into the
 * window-sized btMag. ShowMagnifier turns the result into a WPF BitmapSource for two image
 * controls. The buffers and their Graphics are shared state, rebuilt whenever size or factor
 * changes. bitbk must be set before the first move or resize, since getMag draws from it.
 */
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfApp1;

namespace Magnifier
{
    /// <summary>
    /// MagnifierShow.xaml 的交互逻辑
    /// </summary>
    public partial class MagnifierShow : Window
    {
        public MainWindow main;
        /// <summary>
        /// Source screenshot, indexed from the virtual-screen top-left corner rather than the
        /// primary monitor's origin.
        /// </summary>
        System.Drawing.Bitmap bitbk;
        /// <summary>
        /// Upper bound applied only by the Mul setter; myMagnify takes its factor unclamped.
        /// </summary>
        private const int MAX = 5;
        private System.Drawing.Graphics gpOrgin;
        private System.Drawing.Graphics gpMag;
        private System.Drawing.Bitmap btOrgin;//原始图片
        private System.Drawing.Bitmap btMag;//放大之后的图片
        private System.Drawing.Size mySize;//放大区域的大小
        private int mul;//放大倍数
        public MagnifierShow()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it reads img's size to build the initial
            // buffers at factor 2.
            SetManify();
        }
public void SetBkBitmap(object btbk)
        {
            // A non-Bitmap argument makes this cast throw; null is stored as is.
            bitbk = (System.Drawing.Bitmap)btbk;
        }
        //窗体可拖动
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();

        }
        //显示放大图片并进行图片的更新
        public void ShowMagnifier(int x, int y)
        {
            System.Drawing.Bitmap myMagnify = getMag(x, y);
            // GetHbitmap creates a separate GDI handle, which is deleted once the BitmapSource has
            // copied its pixels.
            IntPtr intp = myMagnify.GetHbitmap();
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(intp,
        IntPtr.Zero,
        Int32Rect.Empty,
        BitmapSizeOptions.FromEmptyOptions());
            Win32Api.DeleteObject(intp);
            img.Source = bitmapSource;
            // Both image controls share one source, so they always show the same frame.
            imgEllipse.Source = bitmapSource;
        }
        //得到图片
        public System.Drawing.Bitmap getMag(int x, int y)
        {
            // The virtual screen origin can be negative when a monitor sits left of or above the
            // primary one. With ox = -1920, screen x 100 maps to bitmap x 2020.
            int ox = Win32Api.GetSystemMetrics(Win32Api.SM_XVIRTUALSCREEN);
            int oy = Win32Api.GetSystemMetrics(Win32Api.SM_YVIRTUALSCREEN);

            System.Drawing.Rectangle dest = new System.Drawing.Rectangle() { X = 0, Y = 0, Width = btOrgin.Width, Height = btOrgin.Height };//（0，0）（btOrgin宽，高）
            //实现图片的截取问题
            gpOrgin.DrawImage(bitbk, dest, x - ox, y - oy, this.btOrgin.Width, this.btOrgin.Height, System.Drawing.GraphicsUnit.Pixel);//1：放大位置左角的窗体位置2：放大位置3：要放多大4：那个坐标系的原始图片
            // Stretching the window/mul region to full window size is what produces the
            // magnification.
            gpMag.DrawImage(btOrgin, 0, 0, btMag.Width, btMag.Height);
            // Returns the shared buffer, which the next call overwrites.
            return this.btMag;
        }
        public int Mul
        {
            get { return mul; }
            set
            {
                // Clamps only from above: 7 becomes 5, and smaller values pass unchanged.
                mul = (value < MAX) ? value : MAX;
                refreshMul();
            }
        }
        //窗体大小属性
        public System.Drawing.Size MySize
        {
            get { return mySize; }
            set
            {
                mySize = value;
                refreshSize();
            }
        }
        public void SetManify()
        {
            System.Drawing.Size size = new System.Drawing.Size()
            {
                Width = (int)img.Width,
                Height = (int)img.Height
            };
            // Always uses factor 2, so any factor set earlier through Mul is replaced.
            myMagnify(size, 2);
        }
        public void myMagnify(System.Drawing.Size pic, int m = 1)
        {
            mul = m;//图片放大的倍数
            mySize = pic; //窗体的大小
            if (btOrgin != null)
            {
                // A resize builds new bitmaps, so the old ones and their Graphics are released.
                gpOrgin.Dispose();
                gpMag.Dispose();
                btOrgin.Dispose();
                btMag.Dispose();
            }
            // Integer division truncates, so a 201-wide window at factor 2 samples 100 pixels.
            btOrgin = new System.Drawing.Bitmap(mySize.Width / mul, mySize.Height / mul);//指定长高
            btMag = new System.Drawing.Bitmap(mySize.Width, mySize.Height);
            gpOrgin = System.Drawing.Graphics.FromImage(btOrgin);//gpOrgin指向btOrgin
            gpMag = System.Drawing.Graphics.FromImage(btMag);//gpMag指向btMag
        }
        //刷新窗体大小信息
        private void refreshSize()
        {
            btOrgin = new System.Drawing.Bitmap(mySize.Width / mul, mySize.Height / mul);
            btMag = new System.Drawing.Bitmap(mySize.Width, mySize.Height);
            gpOrgin = System.Drawing.Graphics.FromImage(btOrgin);
            gpMag = System.Drawing.Graphics.FromImage(btMag);
        }
        //刷新放大倍数信息
        private void refreshMul()
        {
            // Only the source buffer depends on the factor; btMag stays window-sized.
            btOrgin = new System.Drawing.Bitmap(mySize.Width / mul, mySize.Height / mul);

            gpOrgin = System.Drawing.Graphics.FromImage(btOrgin);
        }
        //窗体随鼠标的移动而放大状态
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point location = new System.Windows.Point(0.00, 0.00);
            // Example: a 200-wide window at screen x 300 with mul 2 passes 300 + 200/2 - 200/2/2 =
            // 350, so the 100-pixel source strip spans 350–450, centred on the window's centre at 400.
            location = PointToScreen(location);
            //窗体坐标的转换
            ShowMagnifier((int)location.X + (int)Width / 2 - (int)Width / 2 / mul, (int)location.Y + (int)Height / 2 - (int)Height / 2 / mul);//窗体坐标的转换
        }
        //窗口加载时的操作
        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {

        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Width *= 2;
            // Changing the size raises Window_SizeChanged, which rebuilds the buffers and redraws.
            this.Height = Width + 35;
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }
        //窗口大小调节操作
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The image is made to fill the window before the buffers are rebuilt from its size.
            img.Width = e.NewSize.Width;//系统的获取窗体大小
            img.Height = e.NewSize.Height;
            SetManify();
            System.Windows.Point location = new System.Windows.Point(0.00, 0.00);
            location = PointToScreen(location);
            // Centres on the image size rather than the window size, which here are equal after
            // the assignments above.
            ShowMagnifier((int)location.X + (int)img.Width / 2 - (int)img.Width / 2 / mul, (int)location.Y + (int)img.Height / 2 - (int)img.Height / 2 / mul);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public void SelectShape(int st)//更换形状
        {
        }
    }
}
