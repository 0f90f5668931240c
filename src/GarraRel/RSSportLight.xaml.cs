/*
 * Draws a spotlight overlay. The window is covered by a 5×5 grid of semi-transparent black
 * rectangles, and a circle around the pointer is cut out of them. InitTool sizes the window and
 * builds the per-cell geometry and the circle. MoveTool then moves the circle; for each cell, it
 * clips a hole where the circle overlaps and clears the clip where it does not. The lists are
 * indexed by cell, so InitTool must run before MoveTool.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;
using GarraRel.NewSetting;
using System.Windows.Shapes;
using WinForm = System.Windows.Forms;

namespace GarraRel
{
    /// <summary>
    /// RSSportLight.xaml 的交互逻辑
    /// </summary>
    public partial class RSSportLight : Window
    {
        #region 变量

        //列表存放canvas控件
        List<Rectangle> FoCanvasList = new List<Rectangle>();
        //矩形集合
        List<RectangleGeometry> foRectangleGeometryList = new List<RectangleGeometry>();
        //矩形集合
        List<RectangleGeometry> FoCanvasRectangeleClipList = new List<RectangleGeometry>();
        //画布左上角位置集合
        List<Point> foCanvasLtlList = new List<Point>();
        //圆圈
        EllipseGeometry FoEllipseGeometry;

        #endregion
        #region 构造函数

        public RSSportLight()
        {
            this.InitializeComponent();
            // The 25 named rectangles are added in order canvas1 to canvas25, and index k is
            // paired with cell k of the row-major grid that InitTool builds; this order decides
            // which rectangle covers which cell.
            FoCanvasList.Add(canvas1);
            FoCanvasList.Add(canvas2);
            FoCanvasList.Add(canvas3);
            FoCanvasList.Add(canvas4);
            FoCanvasList.Add(canvas5);
            FoCanvasList.Add(canvas6);
            FoCanvasList.Add(canvas7);
            FoCanvasList.Add(canvas8);
            FoCanvasList.Add(canvas9);
            FoCanvasList.Add(canvas10);
            FoCanvasList.Add(canvas11);
            FoCanvasList.Add(canvas12);
            FoCanvasList.Add(canvas13);
            FoCanvasList.Add(canvas14);
            FoCanvasList.Add(canvas15);
            FoCanvasList.Add(canvas16);
            FoCanvasList.Add(canvas17);
            FoCanvasList.Add(canvas18);
            FoCanvasList.Add(canvas19);
            FoCanvasList.Add(canvas20);
            FoCanvasList.Add(canvas21);
            FoCanvasList.Add(canvas22);
            FoCanvasList.Add(canvas23);
            FoCanvasList.Add(canvas24);
            FoCanvasList.Add(canvas25);
        }


        #endregion

        /// <summary>
        /// 工具图片移动
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        public void MoveTool(double x, double y)
        {
            // ellStroke's sides are set from one value, so its Width serves for both offsets that
            // centre it on the pointer after converting by DpiScal.
            ellStroke.Margin = new Thickness(x / Magnifier.App.PublicValue.DpiScal - ellStroke.Width / 2.0,
                y / Magnifier.App.PublicValue.DpiScal - ellStroke.Width / 2.0, 0, 0);

            // The cut-out circle moves to the same centre in window units; its radius stays as set
            // in InitTool.
            FoEllipseGeometry.Center = new Point(x / Magnifier.App.PublicValue.DpiScal, y / Magnifier.App.PublicValue.DpiScal);

            //循环变量集
            int cInt = 0;


            // cInt advances one step per cell, so the geometry lists and FoCanvasList must hold
            // the same count in the same order.
            foreach (var CanvasRectGeo in foRectangleGeometryList)
            {
                // The overlap test intersects circle and cell in window coordinates; a non-empty
                // result means the cell needs a hole.
                if (!Geometry.Combine(FoEllipseGeometry, CanvasRectGeo, GeometryCombineMode.Intersect, null).IsEmpty())
                {
                    Rectangle oCanvas = FoCanvasList[cInt];

                    RectangleGeometry rectC = FoCanvasRectangeleClipList[cInt];

                    oCanvas.Clip = rectC;

                    // Xor of cell and circle leaves the cell minus the circle, plus the circle
                    // parts outside the cell, which lie beyond the rectangle's own bounds and do
                    // not show.
                    PathGeometry pgC = Geometry.Combine(CanvasRectGeo, FoEllipseGeometry, GeometryCombineMode.Xor, null);

                    // Clip geometry is in the rectangle's own coordinates, so the
                    // window-coordinate result is shifted by the cell's top-left; e.g. with cW
                    // 384, column 1 of row 0 starts at 384, and a circle centre at window x 400
                    // lands at local x 16.
                    pgC.Transform = new TranslateTransform(-foCanvasLtlList[cInt].X, -foCanvasLtlList[cInt].Y);

                    oCanvas.Clip = pgC;
                }
                else
                {
                    Rectangle oCanvas = FoCanvasList[cInt];

                    // A cell the circle no longer touches loses its hole and is dimmed whole
                    // again.
                    if (oCanvas.Clip != null)
                    {

                        oCanvas.Clip = null;
                    }
                }

                cInt++;
            }
        }

        /// <summary>
        /// 初始化工具
        /// </summary>
        /// <param name="oSetting">强调光范围局部参数类</param>
        /// <param name="x">X</param>
        /// <param name="y">y</param>
        public void InitTool(GarraRel.NewSetting.SmartPenSetting oSetting, double x, double y)
        {
            // Placing the window at the origin makes its coordinates match the pointer positions
            // that MoveTool divides by DpiScal.
            Left = 0;
            Top = 0;
            if (System.Windows.Forms.Screen.AllScreens.Length == 2 &&
                Magnifier.App.PublicValue.Screen1Height == Magnifier.App.PublicValue.Screen2Height)
            {
                // Two screens of equal height are covered side by side, scaled by TrueDpiScal. Any
                // other layout covers only the first screen, sized by dividing by DpiScal instead.
                this.Width = Magnifier.App.PublicValue.Screen1Width * Magnifier.App.PublicValue.TrueDpiScal + Magnifier.App.PublicValue.Screen2Width * Magnifier.App.PublicValue.TrueDpiScal;
                this.Height = Magnifier.App.PublicValue.Screen1Height * Magnifier.App.PublicValue.TrueDpiScal;
                Debug.WriteLine("Screen1Width:" + Magnifier.App.PublicValue.Screen1Width.ToString());
                Debug.WriteLine("Screen1Width:" + Magnifier.App.PublicValue.Screen1Width.ToString());
                Debug.WriteLine("TrueDpiScal:" + Magnifier.App.PublicValue.TrueDpiScal.ToString());
            }
            else
            {
                this.Width = Magnifier.App.PublicValue.Screen1Width / Magnifier.App.PublicValue.DpiScal;
                this.Height = Magnifier.App.PublicValue.Screen1Height / Magnifier.App.PublicValue.DpiScal;
                Debug.WriteLine("Screen1Width:" + Magnifier.App.PublicValue.Screen1Width.ToString());
                Debug.WriteLine("Screen1Width:" + Magnifier.App.PublicValue.Screen1Width.ToString());
                Debug.WriteLine("TrueDpiScal:" + Magnifier.App.PublicValue.TrueDpiScal.ToString());
            }
            Debug.WriteLine("SportLightW:" + this.Width.ToString());
            Debug.WriteLine("SportLightG:" + this.Height.ToString());

            // Clearing lets a repeated InitTool rebuild the grid instead of appending a second set
            // of 25 cells.
            foRectangleGeometryList.Clear();
            FoCanvasRectangeleClipList.Clear();
            foCanvasLtlList.Clear();

            // Each cell is a fifth of the window in each direction; e.g. 1920x1080 gives cells of
            // 384x216.
            double cW = this.Width / 5;
            double cH = this.Height / 5;

            // j is the row and i the column, so the cell index is j*5+i, in step with
            // FoCanvasList.
            for (int j = 0; j < 5; j++)
            {
                for (int i = 0; i < 5; i++)
                {
                    foRectangleGeometryList.Add(new RectangleGeometry(new Rect(cW * i, cH * j, cW, cH)));
                    // The local clip rectangle covers the whole cell, starting from the cell's own
                    // origin.
                    FoCanvasRectangeleClipList.Add(new RectangleGeometry(new Rect(0, 0, cW, cH)));
                    foCanvasLtlList.Add(new Point(cW * i, cH * j));
                }
            }

            foreach (Rectangle oCanvas in FoCanvasList)
            {
                // Colour is black with alpha taken from FiSportLightTran, so that setting controls
                // how dark the dimmed area is.
                oCanvas.Fill = new SolidColorBrush(Color.FromArgb((byte)oSetting.FiSportLightTran, 0, 0, 0));
            }

            // The outline is twice the radius used for the circle geometry below, so its edge
            // matches the cut-out.
            ellStroke.Width = oSetting.FiSportLightSize * 2;
            ellStroke.Height = oSetting.FiSportLightSize * 2;

            FoEllipseGeometry = new EllipseGeometry(new Point(x / Magnifier.App.PublicValue.DpiScal, y / Magnifier.App.PublicValue.DpiScal), oSetting.FiSportLightSize, oSetting.FiSportLightSize);

            // Places outline and holes at once; MoveTool relies on FoEllipseGeometry and the lists
            // built above.
            MoveTool(x, y);
        }
    }
}
