/*
 * Shows a small marker window, sized and filled from the pen settings, and keeps it centred on the
 * given pointer position.
 */
using System.Windows;
using GarraRel.NewSetting;
using WinForm = System.Windows.Forms;

namespace GarraRel
{
    /// <summary>
    /// RSLaserPen.xaml 的交互逻辑
    /// </summary>
    public partial class RSLaserPen : Window
    {
        #region 构造函数

        public RSLaserPen()
        {
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// 初始化工具
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">y</param>
        public void Init(GarraRel.NewSetting.SmartPenSetting setting,double x,double y)
        {
            // Width and height take the same value, so the window is square, and MoveTool centres
            // it with half of each side.
            Width = setting.FiLaserPenSizeScale;
            Height = setting.FiLaserPenSizeScale;
            laserPenFill.Fill = setting.FiLaserColorBrush;
            MoveTool(x, y);
        }

        /// <summary>
        /// 工具图片移动
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        public void MoveTool(double x, double y)
        {
            // Pointer coordinates are divided by DpiScal to get window units, then half the size
            // is subtracted; e.g. x 960, DpiScal 1.5, Width 30 gives Left 625.
            Left = x / Magnifier.App.PublicValue.DpiScal - Width / 2.0f;
            Top = y / Magnifier.App.PublicValue.DpiScal - Height / 2.0f;
        }
    }
}
