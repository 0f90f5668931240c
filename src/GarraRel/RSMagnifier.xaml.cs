/*
 * Implements a screen magnifier overlay. InitTool sizes the window over the first screen, or over
 * two screens of equal height. It then takes one padded screenshot and allocates a square zoom
 * bitmap. MoveTool copies a region around the pointer from that screenshot at twice its size and
 * shows it through an image brush on an element placed at the pointer. InitTool must run before
 * MoveTool, which uses the screenshot, the zoom bitmap and its Graphics.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using GarraRel.NewSetting;
using System.Windows.Media.Imaging;
using WpfApp1;

namespace GarraRel
{
    /// <summary>
    /// RSMagnifier.xaml 的交互逻辑
    /// </summary>
    public partial class RSMagnifier : Window
    {
        #region 变量

        private BitmapSource imgsource;
        /// <summary>
        /// Side in pixels of the source region taken on each move; it is also the screenshot's left
        /// padding and the zoom bitmap's side.
        /// </summary>
        private int FiSizeW;
        /// <summary>
        /// Height counterpart of FiSizeW, used as the screenshot's top padding.
        /// </summary>
        private int FiSizeH;
        /// <summary>
        /// Size of magnifierFille in window units, used to centre it on the pointer.
        /// </summary>
        private double FiSized;
        /// <summary>
        /// Half of FiSizeW; part of the offset that maps a pointer position into the padded
        /// screenshot.
        /// </summary>
        private int FiCutSizeW;
        private int FiCutSizeH;
        public System.Drawing.Size FoScreenSize;
        /// <summary>
        /// One capture of the covered screen area, shifted right and down by FiSizeW and FiSizeH.
        /// </summary>
        public Bitmap FoScreenBmp;
        public Bitmap FoZoomedBitmap;
        public Graphics graphicsFoZoomedBitmap;

        #endregion

        #region 构造函数

        public RSMagnifier()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 工具图片移动
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        public void MoveTool(double x, double y)
        {
            //1.绘制附近区域bitmap
            //基于当前鼠标坐标绘制附近区域
            Rectangle oRect = new Rectangle((int)(x + FiSizeW / 4 + FiCutSizeW), (int)(y + FiSizeH / 4 + FiCutSizeH),
               FiSizeW, FiSizeH);

            //2. 获取附近屏幕截图并放大
            graphicsFoZoomedBitmap.DrawImage(FoScreenBmp, new Rectangle(0, 0, FiSizeW * 2, FiSizeW * 2), oRect, System.Drawing.GraphicsUnit.Pixel);

            //3.显示图像渲染
            // The image comes from the single capture taken in InitTool, so the lens shows the
            // screen as it was then, not live content.
            IntPtr hImage = FoZoomedBitmap.GetHbitmap();
            // With size S, the source rectangle starts at pointer + S/4 + S/2 in the padded
            // screenshot, which is pointer − S/4 on screen. It is drawn into a 2S square, so only
            // its first S/2 pixels land in the S-wide zoom bitmap, at twice their size. E.g. S 200
            // and pointer x 500: the source starts at bitmap 650, which is screen 450, and the
            // visible part covers screen 450–550, centred on the pointer.
            imgsource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                hImage,
                                System.IntPtr.Zero,
                                Int32Rect.Empty,
                                BitmapSizeOptions.FromEmptyOptions());
            // GetHbitmap returns a new GDI handle on each move, and the caller owns it. It is
            // deleted once the BitmapSource has been created from it, so repeated moves do not
            // pile up handles.
            Win32Api.DeleteObject(hImage);

            imgBrush.ImageSource = imgsource;

            // Pointer input is in screen pixels; dividing by DpiScal converts it to window units
            // before the element is placed.
            x = x / Magnifier.App.PublicValue.DpiScal;
            y = y / Magnifier.App.PublicValue.DpiScal;

            // Subtracting half of FiSized puts the element's centre on the pointer, since the
            // window sits at 0,0.
            magnifierFille.Margin = new System.Windows.Thickness(x - FiSized / 2.0f, y - FiSized / 2.0f, 0, 0);

        }

        /// <summary>
        /// 初始化工具
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">y</param>
        public void InitTool(GarraRel.NewSetting.SmartPenSetting oSetting, double x, double y)
        {
            // Pinning the window at the origin makes element margins equal to pointer positions in
            // window units.
            Left = 0; Top = 0;

            //放大镜边框颜色
            magnifierFille.Stroke = oSetting.FiMagnifierColorBrush;
            //放大镜大小
            FiSizeW = (int)oSetting.FiMagnifierSizeScale;
            // Width and height share one setting, so the source region and the element are square.
            FiSizeH = (int)oSetting.FiMagnifierSizeScale;
            FiCutSizeW = (int)(oSetting.FiMagnifierSizeScale / 2);
            FiCutSizeH = (int)(oSetting.FiMagnifierSizeScale / 2);
            //放大镜边框放大倍数

            magnifierFille.Width = oSetting.FiMagnifierSizeScale * Magnifier.App.PublicValue.TrueDpiScal;
            magnifierFille.Height = oSetting.FiMagnifierSizeScale * Magnifier.App.PublicValue.TrueDpiScal;
            // FiSized is scaled by TrueDpiScal like the element's own Width and Height, so the
            // centring in MoveTool uses the drawn size.
            FiSized = oSetting.FiMagnifierSizeScale * Magnifier.App.PublicValue.TrueDpiScal;
            //overlayWindow窗口放大与屏幕相同倍数
            if (System.Windows.Forms.Screen.AllScreens.Length == 2 &&
                Magnifier.App.PublicValue.Screen1Height == Magnifier.App.PublicValue.Screen2Height)
            {
                // The window spans both screens only when there are exactly two screens of equal
                // height; e.g. two 1920x1080 screens at TrueDpiScal 1 give 3840x1080.
                this.Width = Magnifier.App.PublicValue.Screen1Width * Magnifier.App.PublicValue.TrueDpiScal + Magnifier.App.PublicValue.Screen2Width * Magnifier.App.PublicValue.TrueDpiScal;
                this.Height = Magnifier.App.PublicValue.Screen1Height * Magnifier.App.PublicValue.TrueDpiScal;
            }
            else
            {
                this.Width = Magnifier.App.PublicValue.Screen1Width * Magnifier.App.PublicValue.TrueDpiScal;
                this.Height = Magnifier.App.PublicValue.Screen1Height * Magnifier.App.PublicValue.TrueDpiScal;
            }


            //1.获取PPT放大，老师笔缩放，系统放大后，当前屏幕截图
            CaptureScreen();

            //2.初始化放大绘图
            if (FoZoomedBitmap != null)
            {
                // Re-initialising replaces the previous zoom bitmap and its Graphics, disposing
                // both first.
                FoZoomedBitmap.Dispose();
                graphicsFoZoomedBitmap.Dispose();
            }
            // The bitmap is FiSizeW square, the top-left quarter of the 2S destination square that
            // MoveTool draws into.
            FoZoomedBitmap = new Bitmap(FiSizeW, FiSizeW);
            graphicsFoZoomedBitmap = Graphics.FromImage(FoZoomedBitmap);

            //3.移动工具
            MoveTool(x, y);
        }
        #region 私有函数
        /// <summary>
        /// 缩放后截取屏幕图
        /// </summary>
        private void CaptureScreen()
        {
            try
            {
                // With no screens the method returns before touching FoScreenBmp.
                if (System.Windows.Forms.Screen.AllScreens.Length == 0)
                {
                    return;
                }

                // The previous capture is disposed before a new one is made, since InitTool can
                // run more than once.
                if (FoScreenBmp != null) { FoScreenBmp.Dispose(); }
                //缩放后截取屏幕图
                if (System.Windows.Forms.Screen.AllScreens.Length == 2 &&
                Magnifier.App.PublicValue.Screen1Height == Magnifier.App.PublicValue.Screen2Height)
                {
                    // The bitmap is the captured area plus FiSizeW and FiSizeH of padding, so
                    // MoveTool's source rectangle stays inside the bitmap near the left and top
                    // edges; at pointer 0 with S 200 it starts at bitmap 150 rather than −50.
                    FoScreenBmp = new Bitmap(Magnifier.App.PublicValue.Screen1Width + Magnifier.App.PublicValue.Screen2Width + FiSizeW,
                        Magnifier.App.PublicValue.Screen1Height + FiSizeH);
                    FoScreenSize = new System.Drawing.Size(Magnifier.App.PublicValue.Screen1Width + Magnifier.App.PublicValue.Screen2Width, Magnifier.App.PublicValue.Screen1Height);
                }
                else
                {
                    FoScreenBmp = new Bitmap(Magnifier.App.PublicValue.Screen1Width + FiSizeW,
                        Magnifier.App.PublicValue.Screen1Height + FiSizeH);
                    FoScreenSize = new System.Drawing.Size(Magnifier.App.PublicValue.Screen1Width, Magnifier.App.PublicValue.Screen1Height);
                }

                using (Graphics mgpx = Graphics.FromImage(FoScreenBmp))
                {
                    // The screen is copied from its origin to FiSizeW, FiSizeH inside the bitmap,
                    // so screen pixel p lands at bitmap p plus the padding; any exception is
                    // caught and ignored below.
                    mgpx.CopyFromScreen(new System.Drawing.Point(0, 0), new System.Drawing.Point(FiSizeW, FiSizeH), FoScreenSize);
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion
        #endregion
    }
}
