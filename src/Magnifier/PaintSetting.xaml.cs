/*
 * Runs the pen settings page: three pen slots, a palette of colors and a row of thickness options,
 * each made of Border elements found by a numbered name. InitPenSet reads stored indices from
 * SettingData into m_color and m_thickness and draws the current choice. The mouse handlers then
 * change that working state, and Page_Unloaded writes it back to SettingData. The pen slot clicked
 * last, m_iSelectPen, decides which entry of m_color a palette click replaces. A chosen border is
 * marked with the g_BorderSelect brush, and an unchosen one gets a plain outline.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Magnifier
{
    /// <summary>
    /// Interaction logic for PaintSetting.xaml
    /// </summary>
    public partial class PaintSetting : Page
    {
        /// <summary>
        /// Host callback given through SetPenSettingHandle; Page_Loaded calls it with no null
        /// check, so it must be set before the page loads.
        /// </summary>
        public IQPenSetting m_setting = null;
        /// <summary>
        /// Palette index chosen for each pen slot, sized by g_PensColor; InitPenSet and
        /// Page_Unloaded use slots 0 to 2, so that count must be at least three.
        /// </summary>
        private int[] m_color = new int[WpfApp1.Win32Api.g_PensColor];
        /// <summary>
        /// Index of the chosen thickness option, matching the digit at the end of a BorderTk name.
        /// </summary>
        private int m_thickness = 0;

        public void SetPenSettingHandle(object o)
        {
            // The cast throws InvalidCastException if o does not implement IQPenSetting; a null o
            // is stored as null.
            this.m_setting = (IQPenSetting)o;
        }

        /// <summary>
        /// Pen colors looked up from SwitchPenColors in InitPenSet, where they paint the pen slot
        /// borders.
        /// </summary>
        private System.Windows.Media.Color m_Pencolor0;
        private System.Windows.Media.Color m_Pencolor1;
        private System.Windows.Media.Color m_Pencolor2;

        /// <summary>
        /// Pen slot whose color the palette edits; set by BorderPenColorMouseDown and used as an
        /// index into m_color, so it stays 0 until a pen slot is clicked.
        /// </summary>
        int m_iSelectPen = 0;
        public PaintSetting()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Reports the height of the Paintset element to the host.
            this.m_setting.SetFrameH(Paintset.Height);

            // Handlers are attached by element name. Each count must not exceed the number of
            // named elements in the XAML, or FindName returns null and the subscription throws.
            // Each handler is removed before it is added, so a later Loaded keeps one.
            OverwritePenColorFun(WpfApp1.Win32Api.g_PensColor);
            OverwritePenThicknessFun(WpfApp1.Win32Api.g_PenTickness);
            OverwriteColorsFun(WpfApp1.Win32Api.g_SelectColors);
        }

        public void InitPenSet()
        {
            // The stored values are indices into SwitchPenColors and into the palette, not colors
            // themselves.
            this.m_color[0] = Magnifier.SettingData.indexPenColor0;
            this.m_color[1] = Magnifier.SettingData.indexPenColor1;
            this.m_color[2] = Magnifier.SettingData.indexPenColor2;
            this.m_thickness = Magnifier.SettingData.indexPenThickness;


            // The stored index picks the color, e.g. an indexPenColor1 of 4 paints slot 1 with
            // SwitchPenColors[4].
            this.m_Pencolor0 = WpfApp1.Win32Api.SwitchPenColors[this.m_color[0]];
            this.m_Pencolor1 = WpfApp1.Win32Api.SwitchPenColors[this.m_color[1]];
            this.m_Pencolor2 = WpfApp1.Win32Api.SwitchPenColors[this.m_color[2]];
            
            BorderPenColor0.Background = new System.Windows.Media.SolidColorBrush(this.m_Pencolor0);
            BorderPenColor1.Background = new System.Windows.Media.SolidColorBrush(this.m_Pencolor1);
            BorderPenColor2.Background = new System.Windows.Media.SolidColorBrush(this.m_Pencolor2);
            // Setting the outline to the fill makes each slot look unframed before SetPenColors
            // draws the highlight.
            BorderPenColor0.BorderBrush = new System.Windows.Media.SolidColorBrush(this.m_Pencolor0);
            BorderPenColor1.BorderBrush = new System.Windows.Media.SolidColorBrush(this.m_Pencolor1);
            BorderPenColor2.BorderBrush = new System.Windows.Media.SolidColorBrush(this.m_Pencolor2);

            // Highlights pen slot 0, then marks the palette entry holding slot 0's color and shows
            // its check image.
            SetPenColors(WpfApp1.Win32Api.g_PensColor, 0);

            SetSelectColors(WpfApp1.Win32Api.g_SelectColors, this.m_color[0]);

            SetSelectTK(WpfApp1.Win32Api.g_PenTickness, this.m_thickness);
        }
        /// <summary>
        /// Outlines the border at index with the selection brush and gives every other
        /// BorderPenColor border its own background as outline, so it looks unframed; an index
        /// outside 0 to n-1 highlights none.
        /// </summary>
        public void SetPenColors(int n, int index)
        {
            for (int i = 0; i < n; i++)
            {
                String name = String.Format("BorderPenColor{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                if (i == index)
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(WpfApp1.Win32Api.g_BorderSelect);
                }
                else
                {
                    myBorder.BorderBrush = myBorder.Background;
                }
            }
        }
        /// <summary>
        /// Same selection drawing for thickness options, except that unselected borders get opaque
        /// white rather than their own background.
        /// </summary>
        public void SetSelectTK(int n, int index)
        {
            for (int i = 0; i < n; i++)
            {
                String name = String.Format("BorderTk{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                if (i == index)
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(WpfApp1.Win32Api.g_BorderSelect);
                }
                else
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
                }
            }
        }

        /// <summary>
        /// Marks palette entry index with the selection outline and a visible ImageColor image,
        /// while the rest blend their outline into their fill and hide their image; each
        /// BorderColor i needs a matching ImageColor i.
        /// </summary>
        public void SetSelectColors(int n, int index)
        {
            for (int i = 0; i < n; i++)
            {
                String name = String.Format("BorderColor{0}", i);
                String nameimg = String.Format("ImageColor{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                System.Windows.Controls.Image myImage = (System.Windows.Controls.Image)this.FindName(nameimg);

                if (i == index)
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(WpfApp1.Win32Api.g_BorderSelect);
                    myImage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    myBorder.BorderBrush = myBorder.Background;
                    myImage.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        private void OverwritePenColorFun(int n)
        {
            for (int i = 0; i < n; i++)
            {
                String name = String.Format("BorderPenColor{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                myBorder.MouseDown -= new MouseButtonEventHandler(this.BorderPenColorMouseDown);
                myBorder.MouseDown += new MouseButtonEventHandler(this.BorderPenColorMouseDown);
            }

        }
        private void OverwriteColorsFun(int n)
        {
            for (int i = 0; i < n; i++)
            {
                String name = String.Format("BorderColor{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                myBorder.MouseDown -= new MouseButtonEventHandler(this.BorderSelectColorsMouseDown);
                myBorder.MouseDown += new MouseButtonEventHandler(this.BorderSelectColorsMouseDown);
            }

        }

        private void OverwritePenThicknessFun(int n)
        {
            for (int i = 0; i < n; i++)
            {
                String name = String.Format("BorderTk{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                myBorder.MouseDown -= new MouseButtonEventHandler(this.BorderPenThicknessMouseDown);
                myBorder.MouseDown += new MouseButtonEventHandler(this.BorderPenThicknessMouseDown);
            }

        }

        private void BorderPenColorMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            String name1 = ((System.Windows.Controls.Border)sender).Name;
            // The index is the last character of the element name, e.g. BorderPenColor2 gives 2,
            // so only single-digit suffixes map as intended and a non-digit throws
            // FormatException.
            int index = Int32.Parse(name1.Substring(name1.Length - 1, 1));
            m_iSelectPen = index;

            for (int i = 0; i < WpfApp1.Win32Api.g_PensColor; i++)
            {
                String name = String.Format("BorderPenColor{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                if (index == i)
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(WpfApp1.Win32Api.g_BorderSelect);
                }
                else
                {
                    myBorder.BorderBrush = myBorder.Background;
                }
            }
            // Moves the palette highlight to the color stored for the newly chosen slot.
            this.SetSelectColors(WpfApp1.Win32Api.g_SelectColors, m_color[m_iSelectPen]);
        }
        private void BorderSelectColorsMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            String name1 = ((System.Windows.Controls.Border)sender).Name;
            int index = Int32.Parse(name1.Substring(name1.Length - 1, 1));

            for (int i = 0; i < WpfApp1.Win32Api.g_SelectColors; i++)
            {
                String name = String.Format("BorderColor{0}", i);
                String nameimg = String.Format("ImageColor{0}", i);
                // The pen slot being edited is the one clicked last.
                String namepen = String.Format("BorderPenColor{0}", m_iSelectPen);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                System.Windows.Controls.Image myImage = (System.Windows.Controls.Image)this.FindName(nameimg);
                System.Windows.Controls.Border borderPen = (System.Windows.Controls.Border)this.FindName(namepen);
                if (index == i)
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(WpfApp1.Win32Api.g_BorderSelect);
                    // Copies the palette entry's fill to the edited pen slot and records the
                    // palette index, e.g. clicking BorderColor5 while pen slot 1 is chosen sets
                    // m_color[1] to 5.
                    borderPen.Background = myBorder.Background;
                    myImage.Visibility = System.Windows.Visibility.Visible;
                    m_color[m_iSelectPen] = index;
                }
                else
                {
                    myBorder.BorderBrush = myBorder.Background;
                    myImage.Visibility = System.Windows.Visibility.Hidden;
                }
            }

        }
        private void BorderPenThicknessMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            String name1 = ((System.Windows.Controls.Border)sender).Name;
            int index = Int32.Parse(name1.Substring(name1.Length - 1, 1));
            // Only the stored index changes here; Page_Unloaded saves it.
            m_thickness = index;

            for (int i = 0; i < WpfApp1.Win32Api.g_PenTickness; i++)
            {
                String name = String.Format("BorderTk{0}", i);
                System.Windows.Controls.Border myBorder = (System.Windows.Controls.Border)this.FindName(name);
                if (index == i)
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(WpfApp1.Win32Api.g_BorderSelect);
                }
                else
                {
                    myBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
                }
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Saves the working choices so the next InitPenSet starts from them.
            Magnifier.SettingData.indexPenColor0 = this.m_color[0];
            Magnifier.SettingData.indexPenColor1 = this.m_color[1];
            Magnifier.SettingData.indexPenColor2 = this.m_color[2];
            Magnifier.SettingData.indexPenThickness = this.m_thickness;
        }
    }
}
