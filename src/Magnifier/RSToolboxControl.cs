/*
 * Builds the brushes for on-screen pointer tools. RSToolBase holds the state the tools share:
 * shape, light state, the tool rectangle, screen metrics and brushes. RSToolControl keeps one
 * long-lived instance of each of three tools, selects one by SwitchTool and forwards calls to it.
 * The expected order is InitTool to select the tool, fill the shared fields and run its setup,
 * then ToolMove for each new position, then the Get methods to read the brushes built. RSToolIcon
 * gives a border brush in the laser pen colour, while RSToolMagnifier snapshots the virtual screen
 * at setup and, on each move, enlarges the area under the tool into an ImageBrush.
 */
using Magnifier;
using Microsoft.Win32;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfApp1;
using static WpfApp1.Win32Api;
using Graphics = System.Drawing.Graphics;
using Bitmap = System.Drawing.Bitmap;
using Rectangle = System.Drawing.Rectangle;
using GraphicsUnit = System.Drawing.GraphicsUnit;

namespace Magnifier
{
    public abstract class RSToolBase
    {
        // 绘制指示器形状
        public SwitchShape m_iShape = SwitchShape.Ellipse;
        /// <summary>
        /// RSToolMagnifier.GetMainBrush reads this to choose its background.
        /// </summary>
        public SwitchLight m_iLightState = SwitchLight.On;
        /// <summary>
        /// The tool's own rectangle; its Width and Height bound RSToolMagnifier.MoveTool and size
        /// the magnifier bitmaps.
        /// </summary>
        public System.Windows.Rect m_RectBorder;
        /// <summary>
        /// Both subclass InitTool methods overwrite this with the virtual screen origin and the
        /// primary screen size, replacing what SetMainRect stored.
        /// </summary>
        public System.Windows.Rect m_RectMain;
        public bool m_bHideMouse;
        public byte m_LightStateTransparent = 255;
        public byte m_LightStateRed = 255;
        public byte m_LightStateGreen = 255;
        public byte m_LightStateBlue = 255;
        public int m_srcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXSCREEN);
        public int m_srch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYSCREEN);
        /// <summary>
        /// Origin of the virtual screen, which is negative when a monitor lies left of or above the
        /// primary one; the magnifier subtracts it to turn screen coordinates into snapshot
        /// coordinates.
        /// </summary>
        public int m_ox = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_XVIRTUALSCREEN);
        public int m_oy = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_YVIRTUALSCREEN);
        public int m_msrcw = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CXFULLSCREEN);
        public int m_msrch = Win32Api.GetSystemMetrics(Win32Api.SystemMetrics.SM_CYFULLSCREEN);

        /// <summary>
        /// Stay at 1 until RSToolMagnifier.InitTool reads the system DPI.
        /// </summary>
        public float m_dpiScaleX = 1.0f;
        public float m_dpiScaleY = 1.0f;

        public System.Windows.Media.Brush m_BorderBrush;
        public System.Windows.Media.Brush m_BackgroundBrush;
        public System.Windows.Media.PathGeometry m_path;

        public abstract void SetBorderShowBrush(System.Windows.Media.Brush brush);
        public abstract void MoveTool(int x, int y);
        public abstract System.Windows.Media.Brush GetBorderBrush();
        public abstract System.Windows.Media.Brush GetMainBrush();
        public abstract System.Windows.Media.PathGeometry GetDrawPath();
        /// <summary>
        /// RSToolControl.InitTool calls this after setting the rectangles, colour, shape and light,
        /// so subclasses can read them here.
        /// </summary>
        public abstract void InitTool();


        public void SetShape(SwitchShape shape)
        {
            this.m_iShape = shape;
        }


        public void SetLight(SwitchLight light)
        {
            this.m_iLightState = light;
        }

        public void SetRect(System.Windows.Rect rt)
        {
            this.m_RectBorder = rt;
        }

        public void SetMainRect(System.Windows.Rect rt)
        {
            m_RectMain = rt;
        }

        public void SetLeft(int lt)
        {
            m_RectBorder.X = lt;
        }

        public void SetTop(int tp)
        {
            m_RectBorder.Y = tp;
        }

        public void SetWidth(int w)
        {
            m_RectBorder.Width = w;
        }

        public void SetHeight(int h)
        {
            m_RectBorder.Height = h;
        }

        public void SetBackgroundColor(byte rgbA, byte rgbR, byte rgbG, byte rgbB)
        {
            m_LightStateTransparent = rgbA;
            m_LightStateRed = rgbR;
            m_LightStateGreen = rgbG;
            m_LightStateBlue = rgbB;
        }
    }

    // 切换工具类型。
    internal class RSToolControl
    {

        /// <summary>
        /// Each tool is created once and reused, so switching back to a tool keeps state such as
        /// the magnifier's factor.
        /// </summary>
        RSToolIcon rsIcon = new RSToolIcon();
        RSToolSportLight rsSport = new RSToolSportLight();
        RSToolMagnifier rsMagnifier = new RSToolMagnifier();

        public RSToolBase rsTool = null;

        WpfApp1.Win32Api.SwitchTool m_Tooltype;

        /// <summary>
        /// Any other value leaves rsTool null, in which case InitTool and ToolMove do nothing.
        /// </summary>
        public void SetToolType(Win32Api.SwitchTool tool)
        {
            switch (tool)
            {

                case WpfApp1.Win32Api.SwitchTool.DefaultTool:
                    this.rsTool = rsIcon;
                    break;
                case WpfApp1.Win32Api.SwitchTool.SportLight:
                    this.rsTool = rsSport;
                    break;
                case WpfApp1.Win32Api.SwitchTool.Magnifier:
                    this.rsTool = rsMagnifier;
                    break;
                default:
                    this.rsTool = null;
                    break;
            }
            // Kept so SetToolMultiple can check the tool type before casting.
            m_Tooltype = tool;
        }

        /// <summary>
        /// Other tools ignore the factor; for example, m of 2.0 with a 300 by 300 tool rectangle
        /// gives a 150 by 150 source area.
        /// </summary>
        public void SetToolMultiple(double m)
        {
            if (m_Tooltype == Win32Api.SwitchTool.Magnifier)
            {
                ((RSToolMagnifier)this.rsTool).ReSetManifyMul(m);
            }
        }

        public void SetToolShape(WpfApp1.Win32Api.SwitchShape s)
        {
            this.rsTool.SetShape(s);
        }

        public void SetLight(Win32Api.SwitchLight l)
        {
            this.rsTool.SetLight(l);
        }

        public void InitTool(WpfApp1.Win32Api.SwitchTool tool, Win32Api.SwitchShape s, Win32Api.SwitchLight l, System.Windows.Rect rtMain, System.Windows.Rect rtBorder, byte rgbA, byte rgbR, byte rgbG, byte rgbB)
        {
            SetToolType(tool);
            if (this.rsTool != null)
            {
                // Only the caller's alpha is kept; red, green and blue are passed as zero.
                this.rsTool.SetBackgroundColor(rgbA, 0, 0, 0);
                this.rsTool.SetMainRect(rtMain);
                this.rsTool.SetRect(rtBorder);
                this.rsTool.SetShape(s);
                this.rsTool.SetLight(l);
                // Runs last because the magnifier's setup sizes its bitmaps from m_RectBorder.
                this.rsTool.InitTool();
            }
        }

        public void ToolMove(int x, int y, System.Windows.Rect rt)
        {
            if (this.rsTool != null)
            {
                // The rectangle is updated before MoveTool because the magnifier clamps using its
                // size; the magnifier bitmaps keep their size until SetManify runs again.
                this.rsTool.SetRect(rt);
                this.rsTool.MoveTool(x, y);
            }
        }

        /// <summary>
        /// These return what the current tool last built, so they belong after InitTool and
        /// ToolMove.
        /// </summary>
        public System.Windows.Media.Brush GetBorderBrush()
        {
            return this.rsTool.GetBorderBrush();
        }

        public System.Windows.Media.Brush GetBackgroundBrush()
        {
            return this.rsTool.GetMainBrush();
        }

        public System.Windows.Media.PathGeometry GetDrawPath()
        {
            return this.rsTool.GetDrawPath();
        }
    }

    // 缩略图片工具类型
    public class RSToolIcon : RSToolBase
    {
        public override void MoveTool(int x, int y)
        {
            // Ignores the position and builds only a nearly transparent black background brush.
            Color borderColor = Color.FromArgb(1, 0, 0, 0);
            m_BackgroundBrush = new System.Windows.Media.SolidColorBrush(borderColor);
        }

        public override System.Windows.Media.Brush GetBorderBrush()
        {
            return m_BorderBrush;
        }

        public override System.Windows.Media.Brush GetMainBrush()
        {
            return m_BackgroundBrush;
        }

        public override System.Windows.Media.PathGeometry GetDrawPath()
        {
            return m_path;
        }

        public override void InitTool()
        {
            // Takes the laser pen colour from settings at the moment InitTool runs.
            m_BorderBrush = new System.Windows.Media.SolidColorBrush( 
                SettingData.LaserPenColor);

            m_RectMain = new System.Windows.Rect(m_ox, m_oy, m_srcw, m_srch);
        }

        public override void SetBorderShowBrush(Brush brush)
        {
            m_BorderBrush = brush;
        }
    }

    // 放大镜工具类型
    class RSToolMagnifier : RSToolBase
    {
        private System.Drawing.Bitmap bitmap;
        private IntPtr myImagePtr = IntPtr.Zero;
        private System.Windows.Media.Imaging.BitmapSource imgsource;

        // 放大最大倍数
        private const int MAX = 5;
        /// <summary>
        /// Starting factor; ReSetManifyMul replaces it.
        /// </summary>
        private double mul = 1.25;                 //1.25放大倍数
        private Graphics gpbk;
        private Graphics gpOrgin, gpMag;            //原和目的的Graphics
        private Bitmap btbk, btOrgin, btMag;        //数据承载体
        private System.Windows.Size mySize;                 //目标大小

        public override void MoveTool(int x, int y)
        {
            // Snaps x to m_ox when the tool's centre lies left of the virtual origin, and caps x
            // at m_srcw minus half the tool width.
            if (x + m_RectBorder.Width / 2 < m_ox)
            {
                x = m_ox;
            }
            if (x > m_srcw - ((m_RectBorder.Width) / 2))
            {
                x = (int)(m_srcw - ((m_RectBorder.Width) / 2));
            }
            // Keeps y between 0 and m_srch minus half the tool height; with m_srch 1080 and height
            // 200, y stays within 0 to 980.
            if (y < 0)
            {
                y = 0;
            }
            if (y > (m_srch - ((m_RectBorder.Height) / 2)))
            {
                y = (int)(m_srch - ((m_RectBorder.Height) / 2));
            }
            // getMag returns the same btMag object every time, redrawn in place on each move.
            bitmap = this.getMag(x, y);
            // CreateBitmapSourceFromHBitmap copies the pixels, so the GDI bitmap from GetHbitmap
            // can be deleted right after without affecting imgsource.
            myImagePtr = bitmap.GetHbitmap();
            imgsource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(myImagePtr, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            Win32Api.DeleteObject(myImagePtr);
            System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush(imgsource);
            // A new ImageBrush is built on each move and becomes the border brush that
            // GetBorderBrush returns.
            m_BorderBrush = ib;
        }

        public override PathGeometry GetDrawPath()
        {
           return this.m_path;
        }

        public override Brush GetBorderBrush()
        {
             return m_BorderBrush;
        }

        public override Brush GetMainBrush()
        {
            // With the light on, the background is white at alpha 1, nearly see-through; otherwise
            // it is opaque black; each call builds a new brush.
            if (m_iLightState == Win32Api.SwitchLight.On)
            {
                Color c = Color.FromArgb(1, 255, 255, 255);
                m_BackgroundBrush = new System.Windows.Media.SolidColorBrush(c);
            }
            else
            {
                Color c = Color.FromArgb(255, 0, 0, 0);
                m_BackgroundBrush = new System.Windows.Media.SolidColorBrush(c);
            }

            return m_BackgroundBrush;
        }

        public override void InitTool()
        {
            System.Reflection.PropertyInfo pDpiX = typeof(System.Windows.SystemParameters).GetProperty("DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Dpi, read by reflection like DpiX, sets the vertical scale.
            System.Reflection.PropertyInfo pDpi = typeof(System.Windows.SystemParameters).GetProperty("Dpi", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

            int dpiX = (int)pDpiX.GetValue(null, null);
            int dpi = (int)pDpi.GetValue(null, null);

            m_dpiScaleX = dpiX / 96.0f;
            m_dpiScaleY = dpi / 96.0f;

            Color borderColor = Color.FromArgb(1, 0, 0, 0);
            m_BackgroundBrush = new System.Windows.Media.SolidColorBrush(borderColor);

            m_RectMain = new System.Windows.Rect(m_ox, m_oy, m_srcw, m_srch);
            if (btbk != null)
            {
                // Each start takes a new snapshot, so the previous one and its Graphics are
                // released.
                gpbk.Dispose();
                btbk.Dispose();
            }
            // The snapshot covers the whole virtual screen in pixels and is taken only here, so
            // later changes on screen are not magnified until InitTool runs again.
            btbk = new Bitmap(GetSystemMetrics(SM_CXVIRTUALSCREEN), GetSystemMetrics(SM_CYVIRTUALSCREEN));
            gpbk = Graphics.FromImage(btbk);
            // Copies the whole virtual screen from its origin, so a screen point lies at its
            // position minus m_ox and m_oy in the snapshot.
            gpbk.CopyFromScreen(m_ox, m_oy, 0, 0, btbk.Size);
            // Builds the source and target bitmaps from the current m_RectBorder size and factor.
            SetManify();
        }

        public override void SetBorderShowBrush(Brush brush)
        {
           this.m_BorderBrush = brush;
        }

        /// <summary>
        /// Changes the factor and rebuilds the bitmaps while keeping the existing snapshot.
        /// </summary>
        public void ReSetManifyMul(double m)
        {
            mul = m;
            SetManify();
        }


        public void SetManify()
        {
            System.Windows.Size up = new System.Windows.Size();

            // The tool size is truncated to whole pixels.
            up.Width = (int)m_RectBorder.Width;
            up.Height = (int)m_RectBorder.Height;
            myMagnify(up, mul);
        }


        //初始化放大参数
        private void myMagnify(System.Windows.Size pic, double m = 1)        //pic 放大的大小，m 放大倍数，起始倍数
        {
            this.mul = m;
            this.mySize = pic;
            if (btOrgin != null)
            {
                // A new factor or start builds new bitmaps, so the old ones and their Graphics
                // are released.
                gpOrgin.Dispose();
                gpMag.Dispose();
                btOrgin.Dispose();
                btMag.Dispose();
            }
            // Source size is target size divided by the factor, rounded: width 300 at 1.25 gives
            // 240.5, stored as 240; at 2.0 it gives 150.
            btOrgin = new Bitmap((int)(mySize.Width / mul + 0.5), (int)(mySize.Height / mul + 0.5));
            btMag = new Bitmap((int)mySize.Width, (int)mySize.Height);
            // These Graphics objects are reused by getMag on every move until the next rebuild.
            gpOrgin = Graphics.FromImage(btOrgin);
            gpMag = Graphics.FromImage(btMag);

        }

        //获得以(x,y)为中心的图片
        private Bitmap getMag(int x, int y)
        {
            Rectangle rect = new Rectangle();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = btOrgin.Width;
            rect.Height = btOrgin.Height;
            // x and y are the tool's top-left, so the source is centred on the tool's centre.
            gpOrgin.DrawImage(btbk, rect, x - m_ox + (btMag.Width - btOrgin.Width) / 2, y - m_oy + (btMag.Height - btOrgin.Height) / 2, btOrgin.Width, btOrgin.Height, GraphicsUnit.Pixel);
            // Stretches the source onto the full target; 240 pixels drawn into 300 gives the 1.25
            // enlargement.
            gpMag.DrawImage(btOrgin, 0, 0, btMag.Width, btMag.Height);
            return btMag;
        }

        //属性 放大倍数（值是小于 最大倍数）
        private double Mul
        {
            get { return mul; }
            set { mul = (value < MAX) ? value : MAX; refreshMul(); }
        }
        //属性 目标图大小
        private System.Windows.Size MySize
        {
            get { return mySize; }
            set { mySize = value; refreshSize(); }
        }
        //刷新目标图大小
        private void refreshSize()
        {

            btOrgin = new Bitmap((int)(mySize.Width / mul + 0.5), (int)(mySize.Height / mul + 0.5));
            btMag = new Bitmap((int)mySize.Width, (int)mySize.Height);
            gpOrgin = Graphics.FromImage(btOrgin);
            gpMag = Graphics.FromImage(btMag);
        }

        //刷新放大倍数相关参数
        private void refreshMul()
        {
            btOrgin = new Bitmap((int)(mySize.Width / mul + 0.5), (int)(mySize.Height / mul + 0.5));
            gpOrgin = Graphics.FromImage(btOrgin);
        }
    }
}
